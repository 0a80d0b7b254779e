/*
 * Exposes the action's execution date. The component-model attributes file it under Features and
 * hide it from property browsers.
 */
using System;
using System.Security;
using System.ComponentModel;
using System.Runtime.InteropServices;
using FenreTix.Classes.GenericInterfaces;
namespace FenreTix.Classes.Chronos
{
	[ComVisible(true)]
	public interface MITEBEX_IHasActionDate {
		
		[Category("Features")]
		[Browsable(false)]
		[Description("The execution date of this action")]
		DateTime ActionDate{get;set;}
	}
}
