/*
 * Pairs a configuration item name with a description, compares items by name alone, and formats
 * them for display.
 */
using System;

namespace DorsaTro.DesignEngine.NodeNetwork.Core.Utils
{
	public class ConfigItemDescription
	{
		private string description;
		private string name;

		public ConfigItemDescription(string name, string description)
		{
			this.description = description;
			this.name = name;
		}

		public override bool Equals(object o)
		{
			if (o is ConfigItemDescription)
			{
				// Only the name is compared, so two items with the same name but different
				// descriptions are equal.
				if ((o as ConfigItemDescription).name == name)
				{
					return true;
				}
				return false;
			}
			else
			{
				// For any other type or for null, this falls back to object equality, which gives
				// false.
				return base.Equals(o);
			}
		}

		public override string ToString()
		{
			// An empty description gives just the name; otherwise, for example, name "Speed" and
			// description "km/h" give "Speed(km/h)".
			if (this.description == string.Empty) return string.Format(this.name);
			else return string.Format("{0}({1})", this.name, this.description);
		}
	}
}
