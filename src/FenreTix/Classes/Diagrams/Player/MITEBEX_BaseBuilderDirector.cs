using System;
using System.Runtime.InteropServices;

using FenreTix.Classes.Reflection;

using FenreTix.Classes.DesignPatterns.Builder;
using FenreTix.Classes.DesignPatterns.Command;

using FenreTix.Classes.Security;

namespace FenreTix.Classes.Diagrams.Player {
	/// <summary>
	/// Une classe de base alimentant un constructeur à partir d'une donnée d'entrée
	/// </summary>
	/// <typeparam name="ParamType">Le type de donnée utilisée par le directeur du constructeur</typeparam>
	/// <typeparam name="OutputType">Le constructeur alimenté par le directeur</typeparam>
	[ComVisible(true)]
	public abstract class MITEBEX_BaseBuilderDirector<ParamType, OutputType> : MITEBEX_IHasBuilder<OutputType>, MITEBEX_ICommand<ParamType, OutputType,MITEBEX_IIdentityProfile>
		where OutputType : class {
		#region MITEBEX_IBuilderDirector membres
		/// <summary>
		/// Le builder utilisé
		/// </summary>
		public MITEBEX_IBuilder<OutputType> Builder {
			get;
			set;
		}

		/// <summary>
		/// Alimente le builder avec les données issues de l'entree selon les methodes specialement definies
		/// </summary>
		/// <param name="item">La donnée dont on souhaite obtenir du contenu compatible avec le builder</param>
		/// <param name="identity">L'identite associee a la transaction</param>
		/// <returns>Le contenu donnée par le builder</returns>
		public OutputType Execute(ParamType item, MITEBEX_IIdentityProfile identity) {
			//on sera plus strict que le builder, on ne peut pas generer de DOM a partir de null
			if (item == null) {
				// A null input is refused here, even where the builder itself might accept one.
				throw new ArgumentNullException("item", "Cannot generate a new '" + typeof(OutputType).FullName + "' without a valid instance of '" + typeof(ParamType).FullName + "'");
			}
			//on peut avoir un builder non defini!!!
            if (Builder == null){
				throw new InvalidOperationException("Cannot create a new '" + typeof(OutputType).FullName + "' without a valid instance of '" + typeof(MITEBEX_IBuilder<OutputType>).FullName + "'");
            }
			try {
                // Start is called before DriveBuilder so the builder is ready to receive content;
                // End is always called afterwards, even on failure, so the builder is not left
                // open.
                Builder.Start(null);
                //En charge du construteur a partir de la methode specialisee
                DriveBuilder(item, identity);
				return Builder.End();
			} catch (Exception ex) {
				// End is called again on failure only to close the builder; its result is dropped
				// and the original exception is rethrown.
				Builder.End();
				throw ex;
			}
		}

		/// <summary>
		/// Methode specialisee, responsable du controle des methodes accessibles sur le constructeur, et de la degression de comportements
		/// a partir de l'analyse de l'objet à construire
		/// </summary>
		/// <param name="item">La donne a lire pour fournir au constructeur</param>
		/// <param name="identity">L'identite de la transaction</param>
		protected abstract void DriveBuilder(ParamType item, MITEBEX_IIdentityProfile identity);
		#endregion
	}
}
