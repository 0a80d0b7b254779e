/*
 * Exposes an extra-expense amount and its reason both as properties and as get/set methods. The
 * amount is a single-precision float. The set methods return a bool whose meaning is left to
 * implementers.
 */
using System.Security;
using System.Runtime.InteropServices;
using System.Web;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Xml;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Codes;
namespace FenreTix.Classes.Business
{
	[ComVisible(true)]
	public interface MITEBEX_IHasExtraExpenses { 
		float ExtraExpenses {get;set;}
		string ExtraExpensesMotivation {get;set;}
	
		float getExtraExpensesValue();
		bool setExtraExpensesValue(float val);

		string getExtraExpensesMotivation();
		bool setExtraExpensesMotivation(string val);
	}
}
