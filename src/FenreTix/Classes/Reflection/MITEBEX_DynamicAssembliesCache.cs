using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

using log4net;

using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Reflection
{
	/// <summary>
	/// Questa classe rappresenta un tipo speciale di helper che non solo gestisce la ricerca dinamica di tipi caricati per aprire
	/// dinamicamente gli assembly di base, ma ha anche al suo interno una specie di cache in memoria che tiene il registro delle
	/// parti caricate in modo da velocizzare ulteriormente le ricerche future di tipi successivi.
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_DynamicAssembliesCache : MITEBEX_AssembliesAnalyzer, MITEBEX_IDynamicAssembliesCache
	{
		private static readonly ILog _log = LogManager.GetLogger (typeof (MITEBEX_DynamicAssembliesCache));
		
		/// <summary>
		/// Keyed by assembly FullName, so the same identity is stored only once whichever path it
		/// was loaded from.
		/// </summary>
		protected SortedList<string, Assembly> _assembliesCacheList;
		/// <summary>
		/// Keyed by type full name; entries are only ever added, never removed or replaced.
		/// </summary>
		protected SortedList<string, Type> _alreadySearchedTypesList;

		public MITEBEX_DynamicAssembliesCache (MITEBEX_IService o) : base (o)
		{
			_assembliesCacheList = new SortedList<string, Assembly>();
			_alreadySearchedTypesList = new SortedList<string, Type>();
		}
		
		#region AssemblyCached event
		
		/// <summary>
		/// Event which fires when a new assembley is cached
		/// </summary>
		public event MITEBEX_DynamicAssembliesCacheEventHandler AssemblyCached;
		
		public virtual void OnAssemblyCached (MITEBEX_DynamicAssembliesCacheEventArgs e)
		{
			if (AssemblyCached != null) AssemblyCached(this, e);
		}
		
		#endregion

		#region Assembly Cache Related
		
		public Assembly CacheAssembly (string nome)
		{
			if (string.IsNullOrEmpty(nome) == true) { _log.Error ("Error, the assembly name is empty or null !"); return null; }
			
			_log.Info ("Caching " + nome + "...");

			try
			{
				// Carica l'assembly per nome
				Assembly appoAss = Assembly.LoadFrom(nome);
				if (appoAss == null) { _log.Error ("Error, unable to load " + nome); return null; }
				_log.Info (nome + " loaded succesfully !");

				// cachiamo assembly
				if (CacheAssembly(appoAss) != null)
				{
					_log.Info (nome + " cached succesfully !");

				}
				else
				{
					_log.Error ("Error, unabled to cache " + nome); return null;
				}
				
				return appoAss;
			}
			catch (Exception ex)
			{
				_log.Error ("Error, unabled to cache " + nome, ex);
				return null;
			}
		}
		
		/// <summary>
		/// Method that caches assembly securely regardless if element already exits
		/// </summary>
		public Assembly CacheAssembly (Assembly appoAss)
		{
			if (appoAss == null)
			{
				_log.Warn ("Cannot cache a null assembly reference !");
				return null;
			}
			
			try
			{
				// inserisce solo se non c'è già
				if (_assembliesCacheList.ContainsKey(appoAss.FullName) == false)
				{
					_assembliesCacheList.Add(appoAss.FullName, appoAss);
				}
			}
			catch (Exception ex)
			{
				_log.Warn ("Error, unabled to cache the given assembly", ex);
				return null;
			}
			
			OnAssemblyCached(new MITEBEX_DynamicAssembliesCacheEventArgs(appoAss));
			return appoAss;
		}
		
		public Type GetType (string fullName, bool propagaACorrelati)
		{
			// prova prima di ottenere il tipo tramite la BCL standard
			Type appoTipo = Type.GetType (fullName);
			if (appoTipo != null)
			{
				if (_alreadySearchedTypesList.ContainsKey(appoTipo.FullName) == false)
				{
					_alreadySearchedTypesList.Add(appoTipo.FullName, appoTipo);
				}
				return appoTipo;
			}

			// se siamo qui vuol dire che c'error bisogna continuare con la ricerca e attingere dai tipi caricati dalle cache di
			// assembly
			return GetTypeFromCachedAssemblies(fullName, propagaACorrelati);
		}
		
		/// <summary>
		/// Needs a dotted full name; names with no namespace return null before the cache is
		/// checked.
		/// </summary>
		public Type GetTypeFromCachedAssemblies (string fullName, bool propagaACorrelati)
		{
			// controlli base 
			if (string.IsNullOrEmpty(fullName) == true) { return null ;}
			
			// tenta di verificare se è già stato precedentemente caricato
			string namespaceDaTrovare = MITEBEX_NameSpacesHelper.getNameSpaceDaFullName(fullName);
			string nomeDaTrovare = MITEBEX_NameSpacesHelper.getNomeLocaleClasseDaFullName(fullName);
			if (string.IsNullOrEmpty(namespaceDaTrovare) == true) { return null; }
			if (string.IsNullOrEmpty(nomeDaTrovare) == true) { return null; }

			// ricerca nella cache di assemply
			Type foundType = null;
			foundType = SearchTypeInAlreadySearchedList(fullName);
			if (foundType != null) { return foundType; }
			
			Type[] availableTypes = null;
			// per ogni ass in cache ...
			foreach (Assembly iAss in _assembliesCacheList.Values)
			{
				// switcha su una ricerca corrispondente o meno
				if (propagaACorrelati == true)
				{
					availableTypes = GetTypesFromAssemblyAndItsReferenced (iAss, namespaceDaTrovare);
				}
				else
				{
					availableTypes = GetTypesFromAssembly (iAss, namespaceDaTrovare);
				}
				
				// An assembly whose types cannot be read is skipped, so later assemblies are still
				// searched.
				if (availableTypes == null) { continue; }

				// ricevuta lista dei tipi li controlla ...
				for (int i = 0; i < availableTypes.Length; i++)
				{
					foundType = availableTypes[i];
					// trovato
					if (foundType.FullName == fullName)
					{
						if (_alreadySearchedTypesList.ContainsKey(foundType.FullName) == false)
						{
							_alreadySearchedTypesList.Add(foundType.FullName, foundType);
						}
						
						return foundType;
					}
				}
			}
			
			// se siamo qui vuol dire che non c'è la classe
			return null;
		}
		
		/// <summary>
		/// This method will retrieve a type already searched from cache
		/// </summary>
		private Type SearchTypeInAlreadySearchedList (string fullName)
		{
			if (string.IsNullOrEmpty(fullName) == true)
			{
				return null;
			}
			if (_alreadySearchedTypesList.ContainsKey(fullName) == true)
			{
				return _alreadySearchedTypesList[fullName];
			}
			
			return null;
		}

		#endregion

		#region MITEBEX_IDynamicAssembliesCache Members

		/// <summary>
		/// This method will cache into types cache the given pair typeFullName - type
		/// </summary>
		/// <returns>false if typeFullName is not valid or type is null</returns>
		public bool SafeAddType (string typeFullName, Type type)
		{
			// param check
			if (MITEBEX_Utils.HasReadableContent(typeFullName) == false) { return false; }
			if (type == null) { return false; }
			// quindi
			if (_alreadySearchedTypesList.ContainsKey(typeFullName) == false)
			{
				_alreadySearchedTypesList.Add(typeFullName, type);
			}
			return true;
		}

		#endregion

		#region MITEBEX_Object Members

		public override string Name
		{
			get
			{
				return "Dynamic assemblies analyzer and cacher";
			}
		}
		
		#endregion
	}
}
