/*
 * Lists the two request methods, Get and Post, which take the values 0 and 1.
 */
using Due.Sys;
using System.Runtime.InteropServices;

namespace Due.Web
{
    [ComVisible(true)]
    public enum Due_PostType { Get, Post }
}
