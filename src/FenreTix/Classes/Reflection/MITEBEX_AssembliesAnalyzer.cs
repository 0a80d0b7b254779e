using System;
using System.Web.Services;
using System.Runtime.InteropServices;
using System.Reflection;

using log4net;

using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Reflection
{
	/// <summary>
	/// This class analyzes assemblies
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_AssembliesAnalyzer : MITEBEX_Service, FenreTix.Classes.Reflection.MITEBEX_IAssembliesAnalyzer
	{
		private static readonly ILog _log = LogManager.GetLogger (typeof (MITEBEX_AssembliesAnalyzer));

		public MITEBEX_AssembliesAnalyzer (MITEBEX_IService o) : base (o)
		{
		}

		#region IAssembliesAnalyzer Members

		/// <summary>
		/// Permette di ottenere un riferimento ad un tipo data
		/// l'assembly in cui cercare (con le sue referenziate), il namespace e il nome del tipo cercato
		/// </summary>
		public Type GetTypeFromAssemblyAndItsReferenced (Assembly a, string ns, string nome)
		{
			// Null when the search fails; only the simple Name is compared, so the first match
			// wins when two namespaces or assemblies hold a type with the same name.
			Type [] lista = GetTypesFromAssemblyAndItsReferenced(a, ns);
			if (lista == null) { return null; }
			int i = 0;
			for (; i < lista.Length; i++)
			{
				if ((lista[i] != null) && (lista[i].Name == nome)) { return lista[i]; }
			}
			return null;
		}
		
		/// <summary>
		/// Returns null instead of throwing when GetTypes fails, which it does if any type in the
		/// assembly cannot be loaded.
		/// </summary>
		public Type [] GetTypesFromAssembly (Assembly a, string nameSpaceIniziaPer)
		{
			try
			{
				return FilterListByNamespace(a.GetTypes(), nameSpaceIniziaPer);
			}
			catch (Exception ex)
			{
				_log.Error ("Error retrieving the types list of the given assembly", ex);
				return null;
			}
		}
		
		/// <summary>
		/// Looks one level deep: the assembly itself plus its direct references, not the references
		/// of those references. Any failed Assembly.Load makes the whole result null.
		/// </summary>
		public Type [] GetTypesFromAssemblyAndItsReferenced (Assembly a, string nameSpaceIniziaPer)
		{
			// null base case
			if (a == null) { return null; }
			
			
			try
			{
				// start the recursive search on current assembly 
				Type [] resultTypesList = ConcatenateTypesLists(null, GetTypesFromAssembly(a, nameSpaceIniziaPer));
				
				// now recursively consider all its references
				AssemblyName[] refs = a.GetReferencedAssemblies();
				// A referenced assembly that appears twice in the chain contributes its types
				// twice, so the result can hold duplicates.
				foreach (AssemblyName refName in refs)
				{
					resultTypesList = ConcatenateTypesLists(resultTypesList, GetTypesFromAssembly(Assembly.Load(refName), nameSpaceIniziaPer));
				}
				return resultTypesList;
			}
			catch (Exception ex)
			{
				_log.Error ("Error retrieving the types list of the given assembly and its references", ex);
				return null;
			}
		}
		
		/// <summary>
		/// Either argument may be null and counts as empty; the result is always a new array, e.g.
		/// 3 and null give a 3-element copy.
		/// </summary>
		protected Type [] ConcatenateTypesLists (Type[] prima, Type[] seconda)
		{
			Type [] result = new Type[0];
			int currIndex = 0;
			
			// calcola numero totale di elementi
			int totElements = 0;
			if (prima != null) {totElements += prima.Length; }
			if (seconda != null) {totElements += seconda.Length; }
			result = new Type[totElements];
			
			// copia primo
			if (prima != null)
			{
				for (int i = 0; i < prima.Length; i++)
				{
					result[currIndex] = prima[i];
					currIndex ++;
				}
			}
			
			// copia seconda
			if (seconda != null)
			{
				for (int i = 0; i < seconda.Length; i++)
				{
					result[currIndex] = seconda[i];
					currIndex ++;
				}
			}
			return result;
		}
		
		/// <summary>
		/// This method will return the number of elements of lista list namespace starts with given string
		/// </summary>
		protected int GetNumberOfElementsWhichNamespaceStartsWith(Type[] lista, string nameSpaceIniziaPer)
		{
			int result = 0;
			
			// lista must not be null; types with no namespace never match a non-empty prefix.
			for (int i = 0; i < lista.Length; i++)
			{
				if ((lista[i] != null) && (lista[i].Namespace != null) && (lista[i].Namespace != string.Empty))
				{
					// StartsWith uses a culture-sensitive comparison, and a prefix match also
					// accepts "A.BC" for the prefix "A.B".
					if (lista[i].Namespace.StartsWith(nameSpaceIniziaPer))
					{
						result += 1;
					}
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// A null or empty prefix returns the same array instance, not a copy.
		/// </summary>
		protected Type [] FilterListByNamespace (Type[] lista, string nameSpaceIniziaPer)
		{
			// gestiscono i casi base in cui lista sia nulla o il filtro sia vuoto
			if (lista == null)
			{
				return null;
			}
			if (string.IsNullOrEmpty(nameSpaceIniziaPer) == true)
			{
				return lista;
			}
			
			// prima volta pre-calcola le dimensioni reali per usare subito la memoria necessaria
			int requiredSize = GetNumberOfElementsWhichNamespaceStartsWith(lista, nameSpaceIniziaPer);
			Type [] result = new Type[requiredSize];
			if (requiredSize == 0) { return result; }
			
			// ora riempie il result array
			// seconda volta, filtro effettivo
			int currIndex = 0;
			for (int i = 0; i < lista.Length; i++)
			{
				if ((lista[i] != null) && (lista[i].Namespace != null) && (lista[i].Namespace != string.Empty))
				{
					if (lista[i].Namespace.StartsWith(nameSpaceIniziaPer))
					{
						result[currIndex] = lista[i]; 
						currIndex += 1;
					}
				}
			}
			
			return result;
		}
		
		#endregion

		#region MITEBEX_Object Members
		
		public override string Name
		{
			get
			{
				return "FenreTix' Assemblies analyzer sub-system";
			}
		}
		
		#endregion
	}
}
