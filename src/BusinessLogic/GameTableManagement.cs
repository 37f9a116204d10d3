/*
 * Keeps games as rows of a DataTable, one string column per PGN tag plus the move text, so the
 * program can list them, change a player's name and write them out. The PGN text itself is read
 * and written through Games/PgnTagsManagement, on the same boards.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using Pragmatichess.BusinessLogic.Games;

namespace Pragmatichess.BusinessLogic
{
	public static class GameTableManagement
	{
		/// <summary>
		/// These names fix the column order of every table and the order in which GetPgnTags sets
		/// the tags. AddRow writes by the same names, so a name added here must also be written
		/// there. Otherwise the cell stays DBNull, and the string cast in GetPgnTags rejects it.
		/// </summary>
		static readonly string[] columns =
		{
			PgnTags.EventName, PgnTags.SiteName, PgnTags.DateName, PgnTags.RoundName,
			PgnTags.WhiteName, PgnTags.BlackName, PgnTags.ResultName, PgnTags.VariantName,
			PgnTags.FenName, PgnTags.CurrentIndexName, PgnTags.MovesName,
		};

		public static DataTable CreateGameTable()
		{
			DataTable table = new DataTable("Games");
			// The invariant locale keeps sorting and filtering of these string columns the same
			// under every user culture.
			table.Locale = CultureInfo.InvariantCulture;
			foreach (string column in columns)
			{
				table.Columns.Add(column, typeof(string));
			}
			return table;
		}

		public static DataRow AddGame(DataTable table, Game game)
		{
			// The positions are copied into a Games.Game with empty tags, so PgnTagsFromGame works
			// from the boards and the current index alone. The six descriptive tags then come from
			// the game's own Tags, while Result keeps whatever PgnTagsFromGame set.
			Board[] boards = new Board[game.Count];
			for (int i = 0; i < boards.Length; i++)
			{
				boards[i] = game[i];
			}
			PgnTags pgnTags = PgnTagsManagement.PgnTagsFromGame(new Games.Game(new PgnTags(), boards, game.CurrentIndex));
			pgnTags.Event = game.Tags.Event;
			pgnTags.Site = game.Tags.Site;
			pgnTags.Date = game.Tags.Date;
			pgnTags.Round = game.Tags.Round;
			pgnTags.White = game.Tags.White;
			pgnTags.Black = game.Tags.Black;
			return AddRow(table, pgnTags);
		}

		public static string GetPgn(DataTable table)
		{
			using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
			{
				// Rows are written one after another, in table order, into a single string; an
				// empty table gives an empty string.
				foreach (DataRow row in table.Rows)
				{
					PgnTagsManagement.SavePgnTags(sw, GetPgnTags(row));
				}
				return sw.ToString();
			}
		}

		/// <summary>
		/// One row per game of the text; see PgnTagsManagement.LoadPgnTable for what ends a game.
		/// </summary>
		public static DataTable LoadGameTable(TextReader tr)
		{
			DataTable table = CreateGameTable();
			foreach (PgnTags pgnTags in PgnTagsManagement.LoadPgnTable(tr))
			{
				AddRow(table, pgnTags);
			}
			return table;
		}

		public static Game CreateGame(DataRow row)
		{
			// This reverses AddGame. The row becomes PgnTags, GameFromPgnTags rebuilds the
			// positions, and only Event, Site, Date, Round, White and Black go into the new Tags.
			// The other columns reach the game only through the boards and the current index that
			// GameFromPgnTags returns.
			PgnTags pgnTags = GetPgnTags(row);
			Games.Game pgnGame = PgnTagsManagement.GameFromPgnTags(pgnTags);
			Board[] boards = new Board[pgnGame.Count];
			for (int i = 0; i < boards.Length; i++)
			{
				boards[i] = pgnGame[i];
			}
			Tags tags = new Tags();
			tags.Event = pgnTags.Event;
			tags.Site = pgnTags.Site;
			tags.Date = pgnTags.Date;
			tags.Round = pgnTags.Round;
			tags.White = pgnTags.White;
			tags.Black = pgnTags.Black;
			return new Game(tags, boards, pgnGame.CurrentIndex);
		}

		static DataRow AddRow(DataTable table, PgnTags pgnTags)
		{
			DataRow row = table.NewRow();
			row[PgnTags.EventName] = pgnTags.Event;
			row[PgnTags.SiteName] = pgnTags.Site;
			row[PgnTags.DateName] = pgnTags.Date;
			row[PgnTags.RoundName] = pgnTags.Round;
			row[PgnTags.WhiteName] = pgnTags.White;
			row[PgnTags.BlackName] = pgnTags.Black;
			row[PgnTags.ResultName] = pgnTags.Result;
			row[PgnTags.VariantName] = pgnTags.Variant;
			row[PgnTags.FenName] = pgnTags.Fen;
			// CurrentIndex is the only value that is not already a string; it is stored as
			// invariant-culture text so that every culture reads it back the same way.
			row[PgnTags.CurrentIndexName] = pgnTags.CurrentIndex.ToString(CultureInfo.InvariantCulture);
			row[PgnTags.MovesName] = pgnTags.Moves;
			table.Rows.Add(row);
			return row;
		}

		internal static PgnTags GetPgnTags(DataRow row)
		{
			PgnTags pgnTags = new PgnTags();
			foreach (string column in columns)
			{
				// Each column name serves as the tag name passed to SetTag, and a cell holding
				// DBNull makes the string cast throw.
				pgnTags.SetTag(column, (string)row[column]);
			}
			return pgnTags;
		}
	}
}
