using System.Diagnostics;
using System.Globalization;

namespace Pragmatichess.BusinessLogic
{
    /// <summary>
    /// Logger.
    /// </summary>
    static internal class Log
    {
        /// <summary>
        /// The switch for Pragmatichess.BusinessLogic.
        /// </summary>
        static TraceSwitch traceSwitch = new TraceSwitch("Pragmatichess.BusinessLogic", "The switch for Pragmatichess.BusinessLogic");

        /// <summary>
        /// Writes an error message.
        /// </summary>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">An object array that contains zero or more objects to format.</param>
		static internal void WriteError(string format, params object[] args)
		{
			WriteLine(TraceLevel.Error, format, args);
		}

        /// <summary>
        /// Writes an information message.
        /// </summary>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">An object array that contains zero or more objects to format.</param>
        static internal void WriteInfo(string format, params object[] args)
        {
            WriteLine(TraceLevel.Info, format, args);
        }

        /// <summary>
        /// Writes a message to the trace listeners in the Listeners collection if the level is not smaller than the current level.
        /// </summary>
        /// <param name="l">The trace level.</param>
        /// <param name="format">A composite format string.</param>
        /// <param name="args">An object array that contains zero or more objects to format.</param>
		static private void WriteLine(TraceLevel l, string format, object[] args)
        {
			// TraceLevel values rise with verbosity, so a message is written only when the switch
			// is set to that level or a more verbose one.
			if (traceSwitch.Level >= l)
			{
				// Formatting happens only after the level check, so filtered-out messages cost no
				// formatting work. Invariant culture keeps numbers identical on every locale.
				string s = string.Format(CultureInfo.InvariantCulture, format, args);
				Trace.WriteLine(s, "Pragmatichess.BusinessLogic");
			}
        }
    }
}
