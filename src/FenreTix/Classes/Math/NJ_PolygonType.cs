/*
 * Declares a two-value enum that classifies a polygon as convex or concave.
 */
using System;

namespace FenreTix.Classes.Math
{
    /// <summary>
    /// NJ_PolygonType.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public enum NJ_PolygonType
    {
        Convex,
        Concave
    }
}
