using System;

namespace DorsaTro.CommonGui
{
	/// <summary>
	/// A network string held by its dictionary key together with the text shown for it.
	/// </summary>
	public class TranslatableString
	{
		public TranslatableString()
			: this(string.Empty, string.Empty)
		{
		}

		/// <summary>
		/// A key without a translation shows as the key itself.
		/// </summary>
		public TranslatableString(string key, string value)
		{
			Key = key;
			Value = string.IsNullOrEmpty(value) ? key : value;
		}

		public string Key { get; set; }

		public string Value { get; set; }
	}
}
