using System;
using System.Globalization;

namespace Pragmatichess.BusinessLogic
{
    /// <summary>
    /// Game properties.
    /// </summary>
    public class Tags
    {
        /// <summary>
        /// The name of the tournament or match event. 
        /// </summary>
        /// <remarks>This tag pair should be present in every PGN file.</remarks>
        public string Event;

        /// <summary>
        /// The city or country the match was played. 
        /// </summary>
        /// <remarks>The country string should use the three letter country code. 
        /// By default sets to "site.example".</remarks>
        public string Site;

        /// <summary>
        /// The starting date of the game.
        /// </summary>
        /// <remarks>The string format is “YYYY.MM.DD”. 
        /// The unknown fields should use “?” (e.g. “1992.11.??”).
        /// The tag pair should be present in every PGN file. By default sets to <see cref="DateTime.Now"/>.</remarks>
        public string Date;

        /// <summary>
        /// The playing round ordinal of the game.
        /// </summary>
        /// <remarks>If the game is not part of a round-robin or match this tag has an empty value. 
        /// Examples: "1", "3.1".</remarks>
        public string Round;

        /// <summary>
        /// The name of the White player. 
        /// </summary>
        /// <remarks>The format should be “Last name, First name”.</remarks>
        public string White;
        
        /// <summary>
        /// The name of the Black player. 
        /// </summary>
        /// <remarks>The format should be “Last name, First name”.</remarks>
        public string Black;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Tags"/> class.
        /// </summary>
        public Tags()
        {
            this.Event = string.Empty;
			// This default is a placeholder, not a three-letter country code.
			this.Site = "site.example";
			// The date takes the YYYY.MM.DD form described above, and it is fixed when the object
			// is constructed.
			this.Date = DateTime.Now.ToString("yyyy.MM.dd", CultureInfo.InvariantCulture);
			this.Round = string.Empty;
			this.White = string.Empty;
			this.Black = string.Empty;
        }
    }
}
