/*
 * Holds one game's header tags, move text and the index of the board to reopen at, all as plain
 * public fields. A new instance starts with defaults. While a file is read, SetTag fills fields by
 * tag name, so the last value seen for a tag wins.
 */
using System;
using System.Globalization;

namespace Pragmatichess.BusinessLogic.Games
{
	/// <summary>
	/// PGN tags holder.
	/// </summary>
	public sealed class PgnTags
	{
		/// <summary>
		/// SetTag matches tag names against these; a name not listed here is ignored.
		/// </summary>
		public const string EventName    = "Event";
		public const string SiteName     = "Site";
		public const string DateName     = "Date";
		public const string RoundName    = "Round";
		public const string WhiteName    = "White";
		public const string BlackName    = "Black";
		public const string ResultName   = "Result";
		public const string VariantName  = "Variant";
		public const string FenName      = "FEN";
		public const string CurrentIndexName = "CurrentIndex";
		public const string MovesName    = "Moves";
		
		public String Event;
		public String Site;
		public String Date;
		public String Round;
		public String White;
		public String Black;
		public String Result;
		public String Variant;
		public String Fen;
		public String Moves;
		public int CurrentIndex;

		public PgnTags()
		{
			Event      = string.Empty;
			Site       = "chess.example";
			// PGN's YYYY.MM.DD form, the same on every machine.
			Date       = DateTime.Now.ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
			Round      = string.Empty;
			White      = string.Empty;
			Black      = string.Empty;
			Result     = "*";
			Variant    = string.Empty;
			Fen        = string.Empty;
			Moves      = string.Empty;
			// -1 is out of range for any board list, so a game rebuilt from these defaults opens
			// at its last position.
			CurrentIndex = -1;
		}

		public void SetTag(string tagName, string tagValue)
		{
			switch(tagName)
			{
				case EventName    : Event   = tagValue; break;
				case SiteName     : Site    = tagValue; break;
				case DateName     : Date    = tagValue; break;
				case RoundName    : Round   = tagValue; break;
				case WhiteName    : White   = tagValue; break;
				case BlackName    : Black   = tagValue; break;
				case ResultName   : Result  = tagValue; break;
				case VariantName  : Variant = tagValue; break;
				case FenName      : Fen     = tagValue; break;
				// Parsed with the invariant culture; a value that is not a whole number makes
				// int.Parse throw.
				case CurrentIndexName: CurrentIndex = int.Parse(tagValue, CultureInfo.InvariantCulture); break;
				case MovesName    : Moves   = tagValue; break;
			}
		}

	}
}
