/*
 * Lists the keys for user-visible text. Each member carries a Localized attribute with its English
 * text. The members cover menu titles and their items, player kinds, level wording, game-end
 * messages and dialog labels. None has an explicit value, so they number from zero in declared
 * order. Inserting a member shifts the number of every member after it.
 */
using System.Configuration;
using System.IO;
using System.Resources;

namespace Pragmatichess.Configuration
{
	public enum StringName
	{
		[Localized("File")]
		File,
		[Localized("New Chess")]
		NewChess,
		[Localized("New Chess 960")]
		NewChess960,
		[Localized("Open")]
		Open,
		[Localized("Save")]
		Save,
		[Localized("User Info")]
		UserInfo,
		[Localized("Edit")]
		Edit,
		[Localized("Copy game")]
		CopyGame,
		[Localized("Copy position")]
		CopyPosition,
		[Localized("Paste game")]
		PasteGame,
		[Localized("Paste position")]
		PastePosition,
		[Localized("View")]
		View,
		[Localized("Flip board")]
		FlipBoard,
		[Localized("2D/3D board")]
		BoardDimension,
		[Localized("Actions")]
		Actions,
		[Localized("Goto first move")]
		GotoFirstMove,
		[Localized("Replay backward")]
		ReplayBackward,
		[Localized("Replay forward")]
		ReplayForward,
		[Localized("Goto last move")]
		GotoLastMove,
		/// <summary>
		/// The O-O text belongs to CastlingHSide and the O-O-O text to CastlingASide.
		/// </summary>
		[Localized("Castling O-O")]
		CastlingHSide,
		[Localized("Castling O-O-O")]
		CastlingASide,
		[Localized("White")]
		White,
		[Localized("Black")]
		Black,
		[Localized("Human")]
		Human,
		[Localized("Pragmatic")]
		Pragmatic,
		[Localized("Uci Engine")]
		UciEngine,
		[Localized("Email Player")]
		EmailPlayer,
		[Localized("Wake up")]
		WakeUp,
		[Localized("Switch sides")]
		SwitchSides,
		[Localized("Levels")]
		Levels,
		[Localized("Newcomer")]
		Newcomer,
		[Localized("seconds per move")]
		SecondsPerMove,
		[Localized("Help")]
		Help,
		[Localized("Contents")]
		Contents,
		[Localized("Assistant")]
		Assistant,
		[Localized("Pragmatichess Online")]
		PragmatichessOnline,
		[Localized("Contact Us")]
		ContactUs,
		[Localized("Language")]
		Language,
		[Localized("About")]
		About,
		[Localized("Minimize")]
		Minimize,
		[Localized("Exit")]
		Exit,
		/// <summary>
		/// These three texts announce the end of a game.
		/// </summary>
		[Localized("White checkmated")]
		WhiteCheckmated,
		[Localized("Black checkmated")]
		BlackCheckmated,
		[Localized("Draw")]
		Draw,
		[Localized("Name")]
		Name,
		[Localized("Email")]
		Email,
		[Localized("OK")]
		OK,
		[Localized("Cancel")]
		Cancel,
	}
}
