/*
 * Works out which update level a tree of config items needs, and builds normalized backslash path
 * keys. The update check starts from any level forced for the network through
 * AddForcedUpdateRequirement. It then walks the container's items depth-first and keeps the
 * highest level found, along with that item's notice text.
 */
using System;
using System.Linq;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;

namespace DorsaTro.GuiComponents
{
	public static class ConfigUtils
	{
		/// <summary>
		/// Forced level stored per network, which UpdateIndicationRequired uses as the starting
		/// floor before scanning items.
		/// </summary>
		private static NetworkDictionary<UpdateTypeRequired> ReportUpdateIndications = new NetworkDictionary<UpdateTypeRequired>();

		/// <summary>
		/// Joins and normalizes a path: "\a\b" with "..\c" becomes "/a/b/../c", which splits to
		/// ["", "a", "b", "..", "c"], compacts to "a", "c" and returns "\a\c".
		/// </summary>
		public static string CombineKey(string sourcepath, string relpath)
		{
			string source;
			// A relative path with a leading backslash is treated as rooted, so sourcepath is
			// ignored.
			if (relpath.StartsWith(@"\"))
				source = relpath;
			else
				source = sourcepath + @"\" + relpath;
			source = source.Replace('\\', '/');

			string[] dirs = source.Split(new char[] { '/' });
			int n = 0;
			for (int i = 0; i < dirs.Length; i++)
			{
				if (string.IsNullOrEmpty(dirs[i]))
				{
					//Do nothing
				}
				else if (dirs[i] == @"..")
				{
					n--;
					// Clamping means ".." at the root is dropped rather than going above it.
					n = Math.Max(0, n);
				}
				else if (dirs[i] == @".")
				{
					//Do nothing
				}
				else
				{
					// Compacting in place is valid because n never exceeds i.
					dirs[n] = dirs[i];
					n++;
				}
			}
			string ret = string.Join(@"\", dirs, 0, n);
			if (!ret.StartsWith(@"\"))
				ret = @"\" + ret;

			return ret;
		}

		/// <summary>
		/// True only when the combined level, forced or found in the items, reaches ConfigSuite.
		/// </summary>
		public static bool HasUpdateErrorToReport(DorsaTro.DesignEngine.NodeNetwork.Core.Network network, IConfigRoot Control)
		{
			bool ret = false;
			string tmp;
			if (UpdateIndicationRequired(network, Control, out tmp) == UpdateTypeRequired.ConfigSuite)
				ret = true;
			return ret;
		}

		public static void AddForcedUpdateRequirement(DorsaTro.DesignEngine.NodeNetwork.Core.Network network, UpdateTypeRequired update)
		{
			// A later call for the same network overwrites the earlier forced level.
			ReportUpdateIndications[network] = update;
		}

		/// <summary>
		/// hoveringText stays null unless some item raises the level above the forced starting
		/// value.
		/// </summary>
		public static UpdateTypeRequired UpdateIndicationRequired(DorsaTro.DesignEngine.NodeNetwork.Core.Network network, IDSEContainerControl Control, out string hoveringText)
		{
			hoveringText = null;

			UpdateTypeRequired ret;
			if (!ReportUpdateIndications.TryGetValue(network, out ret))
				ret = UpdateTypeRequired.None;

			// Stops once a contained item yields the config-suite level, since no later item can
			// raise it further.
			foreach (IConfigPersist c in Control.Contained)
			{
				if (c is INetworkUpdate)
				{
					INetworkUpdate node = c as INetworkUpdate;
					if (node.UpdateRequired > ret)
					{
						ret = node.UpdateRequired;
						hoveringText = node.UpdateNotice;
					}
				}
				else if (c is IDSEContainerControl)
				{
					IDSEContainerControl icont = c as IDSEContainerControl;
					// A nested container only raises the level, like a single item.
					string nestedText;
					UpdateTypeRequired nested = UpdateIndicationRequired(network, icont, out nestedText);
					if (nested > ret)
					{
						ret = nested;
						hoveringText = nestedText;
					}
				}

				if (ret == UpdateTypeRequired.ConfigSuite)
					break;
			}
			
			return ret;
		}
	}
}
