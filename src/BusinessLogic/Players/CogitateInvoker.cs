/*
 * Runs a CogitateThreadStart delegate with a game and a time control on a new thread, then returns
 * at once without waiting and without giving back a result.
 */
using Pragmatichess.BusinessLogic.Games;
using System.Threading;

namespace Pragmatichess.BusinessLogic.Players
{
	public class CogitateInvoker
	{
		#region Fields

		private CogitateThreadStart _cogitateThreadStart;
		private Game _game;
		private TimeControl _timeControl;

		#endregion

		#region Constructors

		private CogitateInvoker(CogitateThreadStart cogitateThreadStart, Game game, TimeControl timeControl)
		{
			_cogitateThreadStart = cogitateThreadStart;
			_game = game;
			_timeControl = timeControl;
		}
	
		#endregion

		#region Methods

		public static void AsyncInvoke(CogitateThreadStart cogitateThreadStart, Game game, TimeControl timeControl)
		{
			CogitateInvoker invoker = new CogitateInvoker(cogitateThreadStart, game, timeControl);
			invoker.AsyncInvoke();
		}

		private void AsyncInvoke()
		{
			// A new Thread is a foreground thread by default, so it keeps the process alive until
			// the delegate returns; exceptions thrown in it are not caught here.
			Thread thread = new Thread(Invoke);
			thread.Start();
		}

		private void Invoke()
		{
			_cogitateThreadStart.Invoke(_game, _timeControl);
		}

		#endregion
	}
}
