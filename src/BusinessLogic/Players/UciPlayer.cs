/*
 * Drives an external UCI chess engine through a console process started in Init, which sends "uci"
 * as its first command. AsyncCogitate runs Cogitate on a background thread. Cogitate stops any
 * search still running, then CompMove sends the position and a go command. CompMove reads engine
 * output until a bestmove line arrives, and MoveEvent reports that move. The cancel flag links
 * these calls: CancelCogitate sets it, and CompMove clears it after each go. A search that is
 * stopped while cancel is set returns a null move.
 */
using System;
using System.IO;

namespace Pragmatichess.BusinessLogic.Players
{
	public sealed class UciPlayer : IPlayer
	{
		/// <summary>
		/// Set by CancelCogitate and cleared by CompMove after each go; when it is set while a
		/// bestmove arrives, that move is discarded.
		/// </summary>
		bool cancel;
		ConsoleProcess consoleProcess;
		string fileName;

		public event MoveEventHandler MoveEvent;

		// Only the older window listens to PlayerMoved, and it loads no engine.
		public event PlayerMovedEventHandler PlayerMoved
		{
			add {} remove {}
		}

		public string Name
		{
			// Name is the engine's file name without folder or extension.
			get {return Path.GetFileNameWithoutExtension(fileName);}
		}

		public void Init(string properties)
		{
			if (properties == null)
				throw new ArgumentNullException("properties");

			fileName = properties;

			consoleProcess = new ConsoleProcess(properties);
			consoleProcess.Start();

			consoleProcess.WriteLine("uci");
		}

		public void AsyncCogitate(Game game, TimeControl timeControl)
		{
			new CogitateCallback(Cogitate).BeginInvoke(game, timeControl, null, null);
		}

		public void CancelCogitate()
		{
			// The flag keeps repeated cancels from sending "stop" more than once per search.
			if (!cancel)
			{
				cancel = true;
				ForceCogitate();
			}
		}

		public void ForceCogitate()
		{
			consoleProcess.WriteLine("stop");
		}

		public void Dispose()
		{
			consoleProcess.WriteLine("quit");
		}

		public string FileName
		{
			get {return fileName;}
		}

		void Cogitate(Game game, TimeControl timeControl)
		{
			// Stops an earlier search first; that search's CompMove still holds the lock, sees
			// cancel set and returns null, and only then can this call enter CompMove.
			CancelCogitate();

			Move move = CompMove(game, timeControl);
			MoveEventArgs e = new MoveEventArgs(game.CurrentPosition, move);
			// MoveEvent is raised even when the move is null, for example after a cancel, a
			// finished game or closed engine output.
			if (MoveEvent != null)
				MoveEvent(this, e);
		}

		/// <summary>
		/// The lock on this instance means only one search reads engine output at a time.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		Move CompMove(Game game, TimeControl timeControl)
		{
			if (game.Result() != GameResult.None)
				return null;

			consoleProcess.WriteLine("position " + CurPos(game));
			consoleProcess.WriteLine("go " + timeControl);

			cancel = false;
			string s;
			string[] node;
			do 
			{
				s = consoleProcess.ReadLine();
				// A null line means the engine's output has ended, so no move can come.
				if (s == null)
					return null;
				node = s.Split(' ');
			}
			while (node.Length <= 1 || node[0] != "bestmove");

			Move m = Move.Parse(node[1]);

			if (cancel)
				return null;

			return m;
		}

		string CurPos(Game game)
		{
			Board startPosition = game.StartPosition;
			Board currentPosition = game.CurrentPosition;
			// A start position that isn't classic is sent only as the current board in FEN, with
			// no move list.
			if (!startPosition.IsClassic())
				return "fen " + currentPosition.ToClassic();

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			if (startPosition.IsInitialClassic())	//	Standard
				sb.Append("startpos");
			else
				sb.Append("fen " + startPosition);

			// For a classic start, the moves from index 1 through CurrentIndex are appended, e.g.
			// two plies give "startpos moves m1 m2".
			if (!ReferenceEquals(startPosition, currentPosition))
			{
				sb.Append(" moves");

				for (int i = 1; i <= game.CurrentIndex; i++)
				{
					sb.Append(' ');
					sb.Append(game[i].Move);
				}
			}

			return sb.ToString();
		}
	}
}
