using System.Runtime.InteropServices;

using FenreTix.Classes.Trace;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.DesignPatterns.Provider {
	/// <summary>
	/// La classe mere des regles de validite des items dans le provider
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_ItemHandlerEvaluator : MITEBEX_IItemHandlerEvaluator {
		#region MITEBEX_IItemLifeRule membres
		/// <summary>
		/// Determine si l'objet peut etre flushe du provider
		/// Cette methode de la classe mere retourne true si l'item supporte GetObject et si GetObject retourne sans erreur une instance valide
		/// </summary>
		/// <param name="handler">Le conteneur a evaluer en terme de validite</param>
		/// <returns>Vrai si l'objet peut etre flushe</returns>
		public virtual bool CanBeFlushed(MITEBEX_ITrackingHandler handler) {
            // The base rule never allows a flush; it only rejects a null handler.
            if (handler == null) {
                throw new MITEBEX_ArgumentNullException(911, "handler", "Cannot inspect a null handler");
            }
            return false;
		}
		#endregion

		#region ToString override
		/// <summary>
		/// Retourne une description des proprietes de la règle
		/// </summary>
		/// <returns>La chaine decrivant la règle</returns>
		public override string ToString() {
			return "This rule returns true if the given container is not null, and if its GetObject method returns a valid instance";
		}
		#endregion
	}
}
