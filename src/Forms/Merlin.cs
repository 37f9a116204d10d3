/*
 * Drives an animated agent character through COM agent objects. Open loads the character from
 * Merlin.acs and Close unloads it. Until Open succeeds, every other member does nothing, or
 * returns false or Point.Empty. Connected depends only on whether the agent field is set.
 */
#region Using directives

using System.Drawing;

#endregion

namespace Pragmatichess.Forms
{
	/// <summary>
	/// Merlin Agent
	/// </summary>
	public class Merlin
	{
		private AgentObjects.AgentClass agentclass;
		private AgentObjects.IAgentCtlCharacterEx agent;

		public bool Connected
		{
			get { return agent != null; }
		}

		public void Open()
		{
			if (!Connected)
			{
				agentclass = new AgentObjects.AgentClass();
				agentclass.RaiseRequestErrors = false;
				agentclass.Connected = true;
				agentclass.Characters.Load("MyAgent", "Merlin.acs");
				agent = agentclass.Characters.Character("MyAgent");
			}
		}

		public void Close()
		{
			if (Connected)
			{
				// The agent field is cleared first, so Connected reports false even if Unload then
				// throws.
				agent = null;
				agentclass.Characters.Unload("MyAgent");
				agentclass.Connected = false;
			}
		}

		public bool Visible
		{
			get
			{
				return Connected && agent.Visible;
			}
			set
			{
				if (Connected)
				{
					if (value)
					{
						agent.Show(true);
					}
					else
					{
						agent.Hide(true);
					}
				}
			}
		}

		public Point Location
		{
			get
			{
				return Connected ? new Point(agent.Left, agent.Top) : Point.Empty;
			}
			set
			{
				if (Connected)
				{
					// Both coordinates are cast to short, so values outside -32768..32767 wrap
					// around.
					agent.Left = (short)value.X;
					agent.Top = (short)value.Y;
				}
			}
		}

		public void RestPose()
		{
			if (Connected)
			{
				agent.Play(MerlinAction.RestPose.ToString());
			}
		}

		public void Play(MerlinAction act)
		{
			Play(act, MerlinAction.RestPose);
		}

		public void Play(MerlinAction act, MerlinAction actReturn)
		{
			if (Connected)
			{
				// StopAll cancels queued animations. The act animation then plays, and actReturn
				// is queued after it, so the character settles in actReturn. Animation names are
				// the enum member names.
				agent.StopAll(null);
				agent.Play(act.ToString());
				agent.Play(actReturn.ToString());
			}
		}

		public void Speak(string msg)
		{
			if (Connected && msg != null && msg.Length > 0)
			{
				agent.Speak(msg, null);
			}
		}
	}
}
