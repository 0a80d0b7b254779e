/*
 * Exposes the CSS class name applied to a control's container.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Controls
{
	[ComVisible(true)]
	public interface MITEBEX_IHasUIContainer
	{	
		/// <summary>
		/// The attributes make it bindable, give it an empty-string designer default and exclude it
		/// from localization.
		/// </summary>
		[Bindable(true)]
		[Category("Appearance")]
		[DefaultValue("")]
		[Localizable(false)]
		string ContainerCssClass{get;set;}			
	}
}
