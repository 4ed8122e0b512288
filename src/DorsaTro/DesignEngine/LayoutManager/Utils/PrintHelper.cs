namespace DorsaTro.DesignEngine.LayoutManager.Utils
	{
	using System.Xml;

	using DorsaTro.GuiComponents;

	/// <summary>
	/// Static class that provides support code for <see cref="INode"/> that
	/// support the <see cref="IPrintable"/> interface.
	/// </summary>
	public static class PrintHelper
		{
		/// <summary>
		/// Call the print method of a node, encapsulating its output in a
		/// start and end element with the default tag as artefined by PrintTag
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="node"></param>
		public static void PrintWithTag (XmlWriter writer, INode node)
			{
			// Nodes that are not printable, or are excluded from printing, produce no output.
			IPrintable asPrintable = node as IPrintable;
			if (asPrintable != null && asPrintable.ForPrint)
				{
				string printTag = asPrintable.PrintTag;
				// Without a tag the output is written straight into the enclosing element, and the
				// start and end checks must stay matched.
				if (!string.IsNullOrEmpty (printTag))
					writer.WriteStartElement (printTag);
				asPrintable.Print (writer);
				if (!string.IsNullOrEmpty (printTag))
					writer.WriteEndElement ();
				}
			}
		}
	}
