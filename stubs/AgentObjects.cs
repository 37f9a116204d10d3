/*
 * Stand-in for the Microsoft Agent COM control (AgentObjects), which cannot be had here. It holds
 * only the members that Forms/Merlin.cs calls. There is no animated character: showing, hiding,
 * playing an animation and speaking each write a line to the trace.
 */
using System.Collections;
using System.Diagnostics;

namespace AgentObjects
{
	public class AgentClass
	{
		private readonly IAgentCtlCharacters _characters = new IAgentCtlCharacters();

		public bool RaiseRequestErrors { get; set; }

		public bool Connected { get; set; }

		public IAgentCtlCharacters Characters
		{
			get { return _characters; }
		}
	}

	public class IAgentCtlCharacters
	{
		private readonly Hashtable _loaded = new Hashtable();

		public void Load(string characterId, object loadKey)
		{
			Trace.WriteLine("Load " + loadKey + " as " + characterId, "Agent");
			_loaded[characterId] = new IAgentCtlCharacterEx(characterId);
		}

		public IAgentCtlCharacterEx Character(string characterId)
		{
			return (IAgentCtlCharacterEx)_loaded[characterId];
		}

		public void Unload(string characterId)
		{
			Trace.WriteLine("Unload " + characterId, "Agent");
			_loaded.Remove(characterId);
		}
	}

	public class IAgentCtlCharacterEx
	{
		private readonly string _name;

		public IAgentCtlCharacterEx(string name)
		{
			_name = name;
		}

		public bool Visible { get; private set; }

		public short Left { get; set; }

		public short Top { get; set; }

		public void Show(object fast)
		{
			Visible = true;
			Trace.WriteLine(_name + " shows at " + Left + "," + Top, "Agent");
		}

		public void Hide(object fast)
		{
			Visible = false;
			Trace.WriteLine(_name + " hides", "Agent");
		}

		public void Play(string animation)
		{
			Trace.WriteLine(_name + " plays " + animation, "Agent");
		}

		public void StopAll(object types)
		{
			Trace.WriteLine(_name + " stops all", "Agent");
		}

		public void Speak(object text, object url)
		{
			Trace.WriteLine(_name + " says " + text, "Agent");
		}
	}
}
