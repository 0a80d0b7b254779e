using System;
using System.Runtime.InteropServices;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Due.Utils
{
	[ComVisible(true)]
	public class Due_ControlsUtils
	{
        public static int GetClickedIDBySelectedDataKey(GridView gv,GridViewCommandEventArgs e){
            // -1 means nothing is selected. A key value that is not an integer makes int.Parse
            // throw.
            if(gv.SelectedDataKey == null || gv.SelectedDataKey.Value == null){ return -1; }
            return int.Parse(gv.SelectedDataKey.Value.ToString());
        }

        public static int GetClickedIDByCommandArgument(GridView gv,GridViewCommandEventArgs e){
            if(e.CommandArgument == null){ return -1; }

            int retVal;
            // -1 also covers a command argument that is not numeric.
            if(int.TryParse(e.CommandArgument.ToString(), out retVal)){ return retVal; }
            return -1;
        }
	
        /// <summary>
        /// Metodo di utility per l'estrazione delle coppia proprietà/valore da stringe CSS.
        /// </summary>
        /// <param name="cssStyleCollection">La collezione di stili nella quale impostare le proprietà ricevute</param>
        /// <param name="cssStyle">La stringa css con le proprietà/valore</param>
        public static void SetStyle(CssStyleCollection cssStyleCollection, string cssStyle) {
            if(cssStyleCollection == null) { return; }
            if(cssStyle == null) { return; }

            string[] stylePairs = cssStyle.Split(new char[] {';'}, StringSplitOptions.RemoveEmptyEntries);
            for(int stylePairIndex = 0; stylePairIndex < stylePairs.Length; stylePairIndex++) {
                // Splits on the first colon only, so the value keeps any further colons.
                // "a:b:c" sets a to b:c. Pairs without a colon are skipped.
                string[] properties = stylePairs[stylePairIndex].Split(new char[] {':'}, 2);
                if(properties.Length < 2) { continue; }
                string propertyName = properties[0].Trim();
                string propertyValue = properties[1].Trim();
                // The indexer adds or replaces, so a later pair for the same property wins.
                cssStyleCollection[propertyName] = propertyValue;
            }
        }

	}
}
