/*
 * Builds and maintains one process-wide list of engine assemblies, found by scanning a folder
 * under the project root and then a machine-wide custom engines folder. The list is built lazily
 * on the first read of AssemblyList, under a shared lock, and is not rebuilt afterwards. Each
 * found assembly is merged by AddFoundEngineToCache, which keeps one entry per matching engine
 * identity and prefers either the newer version or, for custom engines, the latest one added.
 * AddCustomEngine and RemoveCustomEngine copy or delete files in the custom folder and edit the
 * cached list under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;

using DorsaTro.Attributes;
using DorsaTro.Common.Utils;

using EngineCreator = DorsaTro.EngineAssemblies.EngineCreator.EngineCreator;

namespace DorsaTro.Common.FileHandling
{
    public static class AssemblyInspectorSwitches
    {
        public static bool alwaysBuildCachInfo = false;
    }

    /// <summary>
    /// Plugged into AssemblyInspector as the validator type, so each candidate assembly is accepted
    /// only when EngineCreator.Validate approves it together with its attribute.
    /// </summary>
    public class CANAssemblyValidator : IAssemblyValidator<EngineAssemblyInformation>
    {
        /// <summary>
        /// Validate function for definintion of valid assembly for CAN Attribute - this is used by the base class
        /// </summary>
        public bool Validate(Assembly assembly, EngineAssemblyInformation information)
        {
            bool result = EngineCreator.Validate(assembly, information.CustomAttribute);
            if (!result)
            {
                // Rejection is only logged; the false result is what keeps the assembly out of the
                // inspection results.
                Console.WriteLine("CAN Attribute not valid for assembly {0} with location {1}", Path.GetFileName(information.AssemblyFile), information.AssemblyFile);
            }
            return result;
        }
    }

    public static class CANInfoCache
    {
        /// <summary>
        /// Lock object that serialises building the list, adding custom engines and removing them.
        /// </summary>
        static object me = new object();
        /// <summary>
        /// Read only on the first build of the list, so setting it after AssemblyList has been read
        /// has no effect.
        /// </summary>
        private static bool m_DoNotSearchForEngines = false;
        /// <summary>
        /// Stays null until the first UpdateCache call, then holds the live cache for the rest of
        /// the process.
        /// </summary>
        private static List<EngineAssemblyInformation> m_AssemblyList;

        /// <summary>
        /// Returns the cached list instance itself, not a copy, and the lock is released before the
        /// caller uses it.
        /// </summary>
        public static List<EngineAssemblyInformation> AssemblyList
        {
            get
            {
                UpdateCache();
                return m_AssemblyList;
            }
        }

        public static bool DoNotSearchForEngines
        {
            set { m_DoNotSearchForEngines = value; }
        }

        private static void UpdateCache()
        {
            lock (me)
            {
                // Builds only once: if both searches find nothing, the empty list stays cached and
                // later reads do not scan again.
                if (m_AssemblyList == null)
                {
                    m_AssemblyList = new List<EngineAssemblyInformation>();
                    if (!m_DoNotSearchForEngines)
                    {
                        string FolderToSearch = string.Empty;
                        FolderToSearch = ProjectRoot.FindUnderRoot(
                            @"Common\Engine_Assemblies", @"Common\Engine_AssembliesDll");
                        if (!string.IsNullOrEmpty(FolderToSearch))
                        {
                            // Skips the search when the lookup resolved to the root directory
                            // itself, so the whole project tree is not scanned as an engine
                            // folder.
                            if (Directory.Exists(FolderToSearch) && 
                                FolderToSearch != ProjectRoot.RootDirectory && 
                                FolderToSearch != ProjectRoot.RootDirectory)
                            {
                                List<EngineAssemblyInformation> AssemblySearchList = new List<EngineAssemblyInformation>();
                                AssemblyInspector<EngineFileAttribute, EngineAssemblyInformation, CANAssemblyValidator>.InspectAssemblies(FolderToSearch, ref AssemblySearchList, true);
                                foreach (EngineAssemblyInformation ass in AssemblySearchList)
                                {
                                    // Built-in engines go in first without overwrite, so among
                                    // identical identities the newer version wins.
                                    AddFoundEngineToCache(m_AssemblyList, ass, false);
                                }
                            }
                        }
                        {
                            // Runs whether or not the first folder was found, so custom engines
                            // load even outside a project tree.
                            string FolderToSearch2 = CustomEnginesFolder;
                            if (Directory.Exists(FolderToSearch2))
                            {
                                List<EngineAssemblyInformation> AssemblySearchList2 = new List<EngineAssemblyInformation>();
                                AssemblyInspector<EngineFileAttribute, EngineAssemblyInformation, CANAssemblyValidator>.InspectAssemblies(FolderToSearch2, ref AssemblySearchList2, true);
                                foreach(EngineAssemblyInformation ass in AssemblySearchList2)
                                {
                                    // Marked custom before merging so RemoveCustomEngine will
                                    // later allow deleting its file.
                                    ass.CustomAttribute.IsCustom = true;
                                    // Overwrite is true, so a custom engine replaces a built-in
                                    // engine with the same identity in that entry's slot, whatever
                                    // its version, and a later custom file replaces an earlier
                                    // one.
                                    AddFoundEngineToCache(m_AssemblyList, ass, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges one engine into the cache: an engine matching an entry on file type, engine type,
        /// flags, interface major and minor version and features either replaces that entry in
        /// place or is dropped; an engine matching nothing is appended.
        /// </summary>
        private static void AddFoundEngineToCache(List<EngineAssemblyInformation> cache, EngineAssemblyInformation ass, bool overwriteExisting)
        {
            bool foundSimilar = false;
            EngineVersion foundVersion = new EngineVersion(
                    ass.CustomAttribute.EngineMajorVersion,
                    ass.CustomAttribute.EngineMinorVersion,
                    ass.CustomAttribute.EngineBuildVersion);
            // An engine whose version reports not applicable is never cached at all, not even
            // appended.
            if (!foundVersion.IsNotApplicable())
            {
                // Scan through the list - if we find a version of this with a lower version, swap it out for this one
                for (int scanLoop = 0; scanLoop < cache.Count; scanLoop++)
                {
                    EngineAssemblyInformation addedAssembly = cache[scanLoop];
                    if (addedAssembly.CustomAttribute.FileTypeCode == ass.CustomAttribute.FileTypeCode)
                    {
                        if (addedAssembly.CustomAttribute.EngineTypeCode == ass.CustomAttribute.EngineTypeCode)
                        {
                            if (addedAssembly.CustomAttribute.EngineTypeFlags == ass.CustomAttribute.EngineTypeFlags)
                            {
                                if (addedAssembly.CustomAttribute.EngineInterfaceMajorVersion == ass.CustomAttribute.EngineInterfaceMajorVersion)
                                {
                                    if (addedAssembly.CustomAttribute.EngineInterfaceMinorVersion == ass.CustomAttribute.EngineInterfaceMinorVersion)
                                    {
                                        if (addedAssembly.CustomAttribute.Features == ass.CustomAttribute.Features)
                                        {
                                            EngineVersion currentCachedVersion = new EngineVersion(
                                                addedAssembly.CustomAttribute.EngineMajorVersion,
                                                addedAssembly.CustomAttribute.EngineMinorVersion,
                                                addedAssembly.CustomAttribute.EngineBuildVersion);
                                            bool shouldReplace = false;
                                            // With overwriteExisting the versions are not
                                            // compared; the incoming engine always takes the slot.
                                            if (overwriteExisting)
                                            {
                                                shouldReplace = true;
                                            }
                                            else
                                            {
                                                if (foundVersion.NewerVersionThan(currentCachedVersion))
                                                {
                                                    shouldReplace = true;
                                                }
                                                else if (currentCachedVersion.SameVersionAs(foundVersion))
                                                {
                                                    // Equal versions keep the entry that arrived first.
                                                    Console.WriteLine("Found but not using Engine " + ass.CustomAttribute.Description + " - Duplicate Version may already be cached");
                                                }
                                                else
                                                {
                                                    Console.WriteLine("Found but not using Engine - Already scanned newer version: " + ass.CustomAttribute.Description);
                                                }
                                            }
                                            if (shouldReplace)
                                            {
                                                // Translation happens only when the engine enters
                                                // the cache, so dropped engines keep their original
                                                // description.
                                                UpdateEngineName(ass);
                                                cache[scanLoop] = ass;
                                                Console.WriteLine("Using        Engine " + ass.CustomAttribute.Description);
                                            }
                                            // Set even when the entry is not replaced, which stops
                                            // the incoming engine from being appended as a
                                            // duplicate.
                                            foundSimilar = true;
                                            break;
                                        }

                                    }
                                }
                            }
                        }
                    }
                }


                if (!foundSimilar)
                {
                    UpdateEngineName(ass);
                    cache.Add(ass);
                }
            }
        }

        private static void UpdateEngineName(EngineAssemblyInformation ass)
        {
            // Find a possible translation of this Engine
            string translatedName = DorsaTro.Internationalization.Resources.PELRETOResources.Resources("DorsaTro.Common.Engine_Assemblies").GetString(ass.CustomAttribute.Description);
            // Only a non-null lookup result replaces the description; otherwise the attribute's
            // own text stays.
            if (translatedName != null)
            {
                // found a result here
                ass.CustomAttribute.Description = translatedName;
            }
        }


        private static string CustomEnginesFolder
        {
            get
            {
                // Under the machine-wide application data folder, so every user on the machine
                // sees the same custom engines.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"DorsaTroCommunityProtocol\CANENET\CustomEngines\");
            }
        }

        private static string CreateCustomEnginesFolder()
        {
            string folder = CustomEnginesFolder;
            // The folder keeps whatever permissions it already has; the rule below applies only
            // when it is created here.
            if (!Directory.Exists(folder))
            {
                System.Security.AccessControl.DirectorySecurity ds = new System.Security.AccessControl.DirectorySecurity();

                // Grants built-in Users modify rights, inherited by subfolders and files, so
                // non-administrators can add and remove custom engines; NoPropagateInherit limits
                // the inheritance to the folder's direct children.
                System.Security.AccessControl.FileSystemAccessRule fileSystemAccessRule = new System.Security.AccessControl.FileSystemAccessRule(
                    new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinUsersSid, null),
                    System.Security.AccessControl.FileSystemRights.Modify,
                    System.Security.AccessControl.InheritanceFlags.ContainerInherit | System.Security.AccessControl.InheritanceFlags.ObjectInherit,
                    System.Security.AccessControl.PropagationFlags.NoPropagateInherit,
                    System.Security.AccessControl.AccessControlType.Allow);

                ds.AddAccessRule(fileSystemAccessRule);

                Directory.CreateDirectory(folder, ds);
            }
            return folder;
        }

        /// <summary>
        /// Copies an engine assembly into the custom engines folder and adds it to the cache
        /// </summary>
        public static EngineAssemblyInformation AddCustomEngine(string file)
        {
            bool copied = false;
            string newLoc = null;
            // The source file is inspected and validated before anything is copied; a null result
            // means it is not an accepted engine and nothing is written.
            EngineAssemblyInformation info = AssemblyInspector<EngineFileAttribute, EngineAssemblyInformation, CANAssemblyValidator>.FindAssemblyAttribute(file, true);
            if (info != null)
            {
                string customFolder = CreateCustomEnginesFolder();
                try
                {
                    newLoc = Path.Combine(customFolder, Path.GetFileName(file));
                    // An existing file with the same name is replaced, which pairs with the
                    // in-place cache replacement below.
                    File.Copy(file, newLoc, true); // yes, we overwrite the destination                    
                    copied = true;
                }
                catch(Exception)
                {
                    // Any copy failure, such as access denied or a locked destination, makes the
                    // method return null.
                    copied=false;
                }
            }

            if(copied)
            {
                // Add this new facility into the cached version
                lock (me)
                {
                    // Inspected again at the copied location so AssemblyFile points at the copy,
                    // the file RemoveCustomEngine later deletes.
                    EngineAssemblyInformation newInfo = AssemblyInspector<EngineFileAttribute, EngineAssemblyInformation, CANAssemblyValidator>.FindAssemblyAttribute(newLoc,true);
                    newInfo.CustomAttribute.IsCustom = true;
                    // Reading AssemblyList may build the cache inside this lock; the lock is
                    // re-entrant for the same thread, and if that build already picked up the
                    // copy, the overwrite merge swaps in newInfo.
                    AddFoundEngineToCache(AssemblyList,newInfo,true);
                    info = newInfo;
                }
            }
            else
            {
                info = null;
            }
            return info;
        }

        public static bool RemoveCustomEngine(EngineAssemblyInformation information)
        {
            bool worked = false;
            // Only engines marked custom are deleted; for built-in engines the method returns
            // false and the cache is untouched.
            if(information.CustomAttribute.IsCustom)
            {
                try
                {
                    // Clears attributes such as read-only so the delete does not fail on them.
                    File.SetAttributes(information.AssemblyFile, FileAttributes.Normal);
                    File.Delete(information.AssemblyFile);
                    worked = true;
                }
                catch(Exception)
                {
                    worked=false;
                }
            }

            if (worked == true)
            {
                lock (me)
                {
                    // Matches the entry with ==, so the caller should pass an object taken from
                    // the cached list.
                    foreach (EngineAssemblyInformation engineAssembly in m_AssemblyList)
                    {
                        if (engineAssembly == information)
                        {
                            m_AssemblyList.Remove(engineAssembly);
                            // Leaving the loop right after Remove avoids moving the enumerator
                            // over the modified list.
                            break;
                        }
                    }
                }
            }
            return worked;
        }

    }


}
