#region Using directives

using System;

#endregion

namespace Pragmatichess.Configuration
{
	/// <summary>
	/// Specifies the localized name.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class LocalizedAttribute : Attribute
	{
		/// <summary>
		/// The English text is both the lookup key in the per-language strings file and the
		/// fallback when no translation exists.
		/// </summary>
		private string _original;

		/// <summary>
		/// Initializes a new instance of the <see cref="LocalizedAttribute"/>
		/// class.
		/// </summary>
		/// <param name="original">Original (English) value.</param>
		public LocalizedAttribute(string original)
		{
			_original = original;
		}

		/// <summary>
		/// Gets the original (English) value.
		/// </summary>
		public string Original
		{
			get { return _original; }
		}
	}
}
