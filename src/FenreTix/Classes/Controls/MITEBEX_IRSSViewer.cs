/*
 * Declares the designer-visible settings of an RSS viewer control, which also carries a URL
 * through MITEBEX_IHasUrl. The settings cover page size, item sorting, which channel to show, and
 * whether the title, description and date columns appear.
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
	public interface MITEBEX_IRSSViewer:MITEBEX_IHasUrl
	{
		/// <summary>
		/// Every property here carries the same designer attributes: bindable, browsable, not
		/// localized and filed under Misc.
		/// </summary>
		[Bindable(true)]
		[Category("Misc")]
		[DefaultValue("")]
		[Localizable(false)]
		[Browsable(true)]
		int PageSize {get;set;}
		[Bindable(true)]
		[Category("Misc")]
		[DefaultValue("")]
		[Localizable(false)]
		[Browsable(true)]
		bool SortItems {get;set;}
		/// <summary>
		/// Selects one channel by index; the interface sets no allowed range.
		/// </summary>
		[Bindable(true)]
		[Category("Misc")]
		[DefaultValue("")]
		[Localizable(false)]
		[Browsable(true)]
		int ChannelIndex {get;set;}
		[Bindable(true)]
		[Category("Misc")]
		[DefaultValue("")]
		[Localizable(false)]
		[Browsable(true)]
		bool ShowTitleColumn {get;set;}
		[Bindable(true)]
		[Category("Misc")]
		[DefaultValue("")]
		[Localizable(false)]
		[Browsable(true)]
		bool ShowDescriptionColumn {get;set;}
		[Bindable(true)]
		[Category("Misc")]
		[DefaultValue("")]
		[Localizable(false)]
		[Browsable(true)]
		bool ShowDateColumn {get;set;}
	}
}
