/*
 * Dispatches XML script nodes to handlers keyed by element name. The constructor binds one
 * built-in command, commandsGroup, and providers add theirs through
 * SubscribeScriptingCapabilities. ExecuteXmlScript looks up the node's name and calls the bound
 * handler. The commandsGroup handler sends each child back through ExecuteXmlScript, so groups can
 * nest and unbound elements are skipped silently. Steps append events to the caller's execution
 * log.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Services;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Security;
using FenreTix.Classes.IO;
using FenreTix.Classes.Events;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Reflection;

namespace FenreTix.Classes.Scripting
{
    /// <summary>
	/// System service for the scripting subsystem
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_ScriptingSubSystem : MITEBEX_Service, MITEBEX_IExecuteXmlScript
    {
		/// <summary>
		/// Returns the live binding list itself, so callers that add or remove entries change what
		/// ExecuteXmlScript dispatches.
		/// </summary>
		public SortedList<String, MITEBEX_ScriptNodeCommandHandler> ScriptCommandsBinding { get { return this._scriptCommandsBinding; } }
		#region Private properties
		/// <summary>
		/// Keys are compared with XmlNode.Name, which includes any namespace prefix, so "x:cmd" and
		/// "cmd" are different bindings.
		/// </summary>
		private readonly SortedList<String, MITEBEX_ScriptNodeCommandHandler> _scriptCommandsBinding = new SortedList<String, MITEBEX_ScriptNodeCommandHandler>();
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public MITEBEX_ScriptingSubSystem(MITEBEX_IService o) : base(o) 
        {
			// Bound before any provider subscribes, so a provider that also offers "commandsGroup"
			// is refused with error 731.
			_scriptCommandsBinding.Add("commandsGroup", new MITEBEX_ScriptNodeCommandHandler(ExecuteXmlScript_CommandsGroup));
        }

		#region Public overrides
		/// <summary>
		/// Inherited from Server
		/// </summary>
		public override string Name
		{
			get { return "Scripting subsystem"; }
		}
		#endregion

		#region Public methods
		public SortedList<string,MITEBEX_ScriptNodeCommandHandler> SubscribeScriptingCapabilities(MITEBEX_IHasXmlScriptingCapabilities scriptingProvider)
		{
			if (scriptingProvider == null){ throw new MITEBEX_ArgumentNullException(730, "scriptingProvider", "Cannot use a null provider to wire-up scripting capabilities"); }

			if (MITEBEX_UtilsReflection.IsInstanceDerivedFromType(scriptingProvider, typeof(MITEBEX_IHasXmlScriptingCapabilities)))
			{
				SortedList<string, MITEBEX_ScriptNodeCommandHandler> scriptCommandsHandler = scriptingProvider.GetXmlScriptingHandlers();
				if (scriptCommandsHandler != null)
				{
					//--- Check conflicts
					foreach (KeyValuePair<string, MITEBEX_ScriptNodeCommandHandler> item in scriptCommandsHandler)
					{
						// Any name already bound, whether built in or from an earlier provider,
						// stops the subscription with error 731.
						if (this._scriptCommandsBinding.ContainsKey(item.Key))
						{
							throw new MITEBEX_InvalidOperationException(731, "Cannot subscribe to the scripting capabilities of '" + scriptingProvider + "' because the given command binding '" + item.Key + "' already exists");
						}

						//--- Add the new binding
						this._scriptCommandsBinding.Add(item.Key, item.Value);
					}
				}

				// Hands back the provider's own list, which is null when the provider returned
				// null.
				return scriptCommandsHandler; 
			}
			else
			{
				return new SortedList<String, MITEBEX_ScriptNodeCommandHandler>();
			}
		}
		#endregion

		#region Implementations
		/// <summary>
		/// A node whose name is not bound produces no log entry and no call; executionLog is only
		/// used once a binding matches.
		/// </summary>
		public void ExecuteXmlScript(MITEBEX_IIdentityProfile identity, XmlNode scriptNode, MITEBEX_IEventsList executionLog)
		{
			if (scriptNode == null) { throw new MITEBEX_ArgumentNullException(732, "scriptNode", "Cannot execute a null script node"); }
			//--- Check if is recognized, otherwise ignore the node
			if (this._scriptCommandsBinding.ContainsKey(scriptNode.Name))
			{
				//--- Log the event
				executionLog.Add(new MITEBEX_Event("Found command " + scriptNode.Name, String.Empty));

				//--- Execute the command
				this._scriptCommandsBinding[scriptNode.Name](identity, scriptNode, executionLog);
			}
		}

		/// <summary>
		/// Internal method to execute the commands group xml element
		/// </summary>
		private void ExecuteXmlScript_CommandsGroup(MITEBEX_IIdentityProfile identity, XmlNode scriptNode, MITEBEX_IEventsList executionLog)
		{
			String name = scriptNode.SafeAttributeGet("name", "Anonymous");
			executionLog.Add(new MITEBEX_Event("Begin executing '" + name + "' commands group", String.Empty));
			// ChildNodes also holds text, whitespace and comment nodes, and the index counts them.
			// For example, a group named g containing an element a, a comment, then an element b
			// logs g[0] -> a, g[1] -> #comment and g[2] -> b. Only a and b run, because "#comment"
			// is not a bound name.
			for (int i = 0; i < scriptNode.ChildNodes.Count; i++)
			{
				// A child commandsGroup reaches this method again through ExecuteXmlScript, so
				// nested groups run depth-first in document order.
				XmlNode sn = scriptNode.ChildNodes[i];

				//--- Log the event
				executionLog.Add(new MITEBEX_Event("Executing command " + name + "[" + i + "] -> " + sn.Name, String.Empty));

				//--- Execute the command
				ExecuteXmlScript(identity, sn, executionLog);
			}

			//--- Log the event
			executionLog.Add(new MITEBEX_Event("End executing commands group", String.Empty));
		}
		#endregion
    }
}
