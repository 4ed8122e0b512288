using System.IO;

namespace DorsaTro.CommonGui.Util;


public static class NetworkFile
{
	/// <summary>
	/// Determines if the specified file path is a compiled network file.
	/// A file is considered a compiled network file if its extension is ".dsexcel".
	/// </summary>
	/// <param name="path">The file path to check.</param>
	/// <returns>True if the file is a compiled network file; otherwise, false.</returns>
	public static bool IsCompiled(string? path)
	{
		// Null or empty paths give false. The extension is lower-cased first, so ".DSEXCEL" also
		// matches.
		return ((!string.IsNullOrEmpty(path)) && Path.GetExtension(path).ToLower() == ".dsexcel");
	}
}
