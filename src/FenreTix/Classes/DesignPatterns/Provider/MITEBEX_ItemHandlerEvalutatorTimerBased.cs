using System;
using System.Runtime.InteropServices;

using FenreTix.Classes.Trace;

namespace FenreTix.Classes.DesignPatterns.Provider {
	/// <summary>
	/// Une règle basée sur une durée de vie
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_ItemHandlerEvalutatorTimerBased : MITEBEX_ItemHandlerEvaluator {
		private readonly TimeSpan _lifeTime = TimeSpan.MaxValue;

		/// <summary>
		/// Construit une regle basee sur le temps ecoule depuis les dernières références aux item trackés
		/// </summary>
		/// <param name="ts">La duree de vie maximale des items après laquelle ils seront candidats au flush</param>
		public MITEBEX_ItemHandlerEvalutatorTimerBased(TimeSpan ts) {
			this._lifeTime = ts;
		}

		/// <summary>
		/// Retourne la duree de vie du conteneur
		/// </summary>
		public TimeSpan LifeTime {
			get {
				return _lifeTime;
			}
		}

		/// <summary>
		/// Retourne vrai si l'item peut etre flushe
		/// </summary>
		/// <param name="handler">Le conteneur a evaluer</param>
		/// <returns>Vrai si le handler est candidat au flush, sur base de la date de dernière requète</returns>
		public override bool CanBeFlushed(FenreTix.Classes.Trace.MITEBEX_ITrackingHandler handler) {
			// The base check runs first, so a null handler is refused before LifeTime is read.
			if (base.CanBeFlushed(handler)) {
				return true;
			}
			// The handler becomes a flush candidate once its LifeTime is strictly greater than the
			// limit; with the default MaxValue this never happens.
			return (handler.LifeTime > this.LifeTime);
		}
		/// <summary>
		/// Retourn la date d'expiration du conteneur
		/// </summary>
		/// <param name="handler">Le conteneur a examiner</param>
		/// <returns>La date d'expiration formatee depuis la date d'allocation et de la durée de vie</returns>
		public DateTime GetExpirationDateTime(MITEBEX_TrackingHandler handler) {
			// MaxValue means no expiry; adding it to a date would overflow, so DateTime.MaxValue
			// is returned instead.
			if (this.LifeTime != TimeSpan.MaxValue) {
				// For example, allocated at 10:00 with a 30 minute life, the handler expires at
				// 10:30.
				return handler.AllocationDateTime + this.LifeTime;
			}
			return DateTime.MaxValue;

		}
		/// <summary>
		/// Retourne la durée de vie restante avant expiration d'un conteneur
		/// </summary>
		/// <param name="handler">Le conteneur a examiner</param>
		/// <returns>La durée de vie restante de ce conteneur</returns>
		public TimeSpan GetExpirationRemainingTime(MITEBEX_TrackingHandler handler) {
			// With no expiry, this is the span from now to DateTime.MaxValue; it turns negative
			// once the expiry date has passed.
			return this.GetExpirationDateTime(handler) - DateTime.Now;
		}

		/// <summary>
		/// Retourne la durée de vie maximale du conteneur
		/// </summary>
		/// <returns>La représentation de la durée de vie de ce conteneur</returns>
		public override string ToString() {
			return "This rule will determine expiration after a life time of " + this.LifeTime;
		}
	}
}
