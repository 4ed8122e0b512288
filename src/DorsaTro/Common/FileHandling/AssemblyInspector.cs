using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters.Binary;

using DorsaTro.Common.Utils;
using DorsaTro.Common.IO;

namespace DorsaTro.Common.FileHandling {
    /// <summary>
    /// This class is used to handle information about an assembly and how this assamebly should be validated.
    /// </summary>
    /// <typeparam name="T">
    /// The type that is looked up to determine if the assembly is valid.
    /// </typeparam>
    /// <typeparam name="U">
    /// The type used to handle information about the assembly. This type must inherhit from <see cref="AssemblyInformation{T}"/>
    /// and have a default constructor.
    /// </typeparam>
    /// <typeparam name="V">
    /// An interface type used to validate the assembly information. The interface executes custom logic to determine
    /// if an assembly should or should not be added to the list of available resources. This type must be a non abstract
    /// class implimenting <see cref="IAssemblyValidator{T}"/>.
    /// </typeparam>
    public class AssemblyInspector<T, U, V> : MarshalByRefObject where T : Attribute where U : AssemblyInformation<T>, new() where V : IAssemblyValidator<U>, new() {
        public AssemblyInspector() : base() { }

        /// <summary>
        /// Inspects a folder and all of its subfolders for dlls. If one of the dlls contains a type of <see cref="T"/>, an 
        /// instance of <see cref="AssemblyInformation{T}"/> is created and stored in the <see cref="List{U}"/> given as input.
        /// </summary>
        /// <param name="folder">
        /// The folder to search for the assemblies containing the custom attribute.
        /// </param>
        /// <param name="assemblies">
        /// The list to add the found custum attributes to.
        /// </param>
        public static void InspectAssemblies(string folder, ref List<U> assemblies) {
            InspectAssemblies(folder, ref assemblies, false);
        }

        /// <summary>
        /// Inspects a folder and all of its subfolders for dlls. If one of the dlls contains the custom attribute, an 
        /// instance of <see cref="AssemblyInformation{T}"/> is created and stored in the <see cref="List{U}"/> given as input.
        /// </summary>
        /// <param name="folder">
        /// The folder to search for the assemblies containing the custom attribute.
        /// </param>
        /// <param name="assemblies">
        /// The list to add the found custum attributes to.
        /// </param>
        /// <param name="searchOption">
        /// The search option for finding files.
        /// </param>
        public static void InspectAssemblies(string folder, ref List<U> assemblies, SearchOption searchOption) {
            InspectAssemblies(folder, ref assemblies, false, searchOption);
        }

        /// <summary>
        /// Inspects a folder and all of its subfolders for dlls. If one of the dlls contains the custom attribute, an 
        /// instance of <see cref="AssemblyInformation{T}"/> is created and stored in the <see cref="List{U}"/> given as input.
        /// </summary>
        /// <param name="folder">
        /// The folder to search for the assemblies containing the custom attribute.
        /// </param>
        /// <param name="assemblies">
        /// The list to add the found custum attributes to.
        /// </param>
        /// <param name="encrypted">
        /// True if the assemblies are encrypted.
        /// </param>
        public static void InspectAssemblies(string folder, ref List<U> assemblies, bool encrypted) {
            InspectAssemblies(folder, ref assemblies, encrypted, SearchOption.AllDirectories);
        }

        /// <summary>
        /// Inspects a folder and all of its subfolders for dlls. If one of the dlls contains the custom attribute, an 
        /// instance of <see cref="AssemblyInformation{T}"/> is created and stored in the <see cref="List{U}"/> given as input.
        /// </summary>
        /// <param name="folder">
        /// The folder to search for the assemblies containing the custom attribute.
        /// </param>
        /// <param name="assemblies">
        /// The list to add the found custum attributes to.
        /// </param>
        /// <param name="encrypted">
        /// True if the assemblies are encrypted.
        /// </param>
        /// <param name="searchOption">
        /// The search option for finding files.
        /// </param>
        public static void InspectAssemblies(string folder, ref List<U> assemblies, bool encrypted, SearchOption searchOption) {
            InspectAssemblies(folder, ref assemblies, encrypted, searchOption, "*.dll");
        }

        /// <summary>
        /// Inspects a folder and all of its subfolders for dlls. If one of the dlls contains the custom attribute, an 
        /// instance of <see cref="AssemblyInformation{T}"/> is created and stored in the <see cref="List{U}"/> given as input.
        /// </summary>
        /// <param name="folder">
        /// The folder to search for the assemblies containing the custom attribute.
        /// </param>
        /// <param name="assemblies">
        /// The list to add the found custum attributes to.
        /// </param>
        /// <param name="encrypted">
        /// True if the assemblies are encrypted.
        /// </param>
        /// <param name="searchOption">
        /// The search option for finding files.
        /// </param>
        /// <param name="filePattern">
        /// The file type to search for. This is normally "*.dll". If the assemblies are encrypted, this will normally be "*.xx".
        /// </param>
        public static void InspectAssemblies(string folder, ref List<U> assemblies, bool encrypted, SearchOption searchOption, string filePattern) {
            // Get the name of the cache info. This saves time when loading.
            string[] nameParts = typeof(U).Name.Split(new char[] { '.' });
            string cacheFileName = nameParts[nameParts.Length - 1].Replace("AssemblyInformation", string.Empty) + "CachInfo";
            string cachePath = Path.Combine(folder, cacheFileName);

            // Load the info from the cache.
            bool rebuild = true;
            bool changed = false;
            if (!AssemblyInspectorSwitches.alwaysBuildCachInfo) {
                rebuild = !File.Exists(cachePath);
                if (!rebuild) {
                    // The file exists. We now look for changes in the files.
                    DateTime cacheTime = File.GetLastWriteTime(cachePath);
                    rebuild = Directory.GetLastWriteTime(folder) > cacheTime;
                    if (!rebuild) {
                        // Now look for any files with a newer date.
                        foreach (string file in Directory.GetFiles(folder, filePattern, searchOption)) {
                            if (File.GetLastWriteTime(file) > cacheTime) {
                                rebuild = true;
                                break;
                            }
                        }
                    }
                }

                // If the file is fresh, we can use it.
                if (!rebuild) {
                    rebuild = true;
                    try {
                        Stream readStream = File.Open(cachePath, FileMode.Open);
                        try {
                            BinaryFormatter reader = new BinaryFormatter();
                            List<U> cached = reader.Deserialize(readStream) as List<U>;
                            if (cached != null) {
                                foreach (U info in cached) {
                                    if (File.Exists(info.AssemblyFile)) {
                                        assemblies.Add(info);
                                    } else {
                                        changed = true;
                                    }
                                }
                                // Everything loaded corectly.
                                rebuild = false;
                            }
                        } finally {
                            readStream.Close();
                        }
                    } catch {
                        rebuild = true;
                    }
                }
            }
            
            // Build the information if the cache could not be used.
            if (rebuild) {
                AppDomain domain = AppDomain.CreateDomain("AssemblyInspectorDomain", null, AppDomain.CurrentDomain.BaseDirectory, string.Empty, false);
                Type inspectorType = typeof(AssemblyInspector<T, U, V>);
                ((AssemblyInspector<T, U, V>)domain.CreateInstanceAndUnwrap(inspectorType.Assembly.FullName, inspectorType.FullName)).InspectInDomain(folder, ref assemblies, encrypted, filePattern, searchOption);
                AppDomain.Unload(domain);
                changed = true;
            }
            // Save the information if changed.
            if (changed) {
                try {
                    Stream writeStream = File.Open(cachePath, System.IO.FileMode.Create);
                    try {
                        BinaryFormatter writer = new BinaryFormatter();
                        writer.Serialize(writeStream, assemblies);
                    } finally {
                        writeStream.Close();
                    }
                } catch {
                    try {
                        File.Delete(cachePath);
                    } catch { }
                }
            }
        }

        private void InspectInDomain(string folder, ref List<U> assemblies, bool encrypted, string filePattern, SearchOption searchOption) {
            GC.KeepAlive(this);

            string[] files = Directory.GetFiles(folder, filePattern, searchOption);
            if (files.Length > 0) {
                V validator = new V();

                foreach (string file in files) {
                    U info = FindAssemblyAttribute(file, encrypted, validator);
                    if (info != null) {
                        assemblies.Add(info);
                    }
                }
            }
        }

        public static U FindAssemblyAttribute(string assemblyFile, bool encrypted) {
            return FindAssemblyAttribute(assemblyFile, encrypted, new V());
        }

        public static U FindAssemblyAttribute(string assemblyFile, bool encrypted, V validator) {
            U info = null;
            Assembly assembly = null;
            try {
                if (encrypted) {
                    FileStream fileStream = new FileStream(assemblyFile, FileMode.Open, FileAccess.Read);
                    BinaryReader reader = new BinaryReader(fileStream);
                    byte[] data = reader.ReadBytes(Convert.ToInt32(fileStream.Length));
                    fileStream.Close();
                    reader.Close();
                    assembly = Assembly.Load(Encryption.Decrypt(data, Encryption.EncryptionKey, true));
                } else {
                    assembly = Assembly.LoadFile(assemblyFile);
                }
            } catch {
                Console.WriteLine("File assembly is invalid and has been skipped: " + assemblyFile);
            }
            if (assembly != null) {
                try {
                    object[] attributes = assembly.GetCustomAttributes(typeof(T), false);
                    if (attributes.Length > 0) {
                        T attribute = attributes[0] as T;
                        if (attribute != null) {
                            info = new U();
                            info.AssemblyFile = assemblyFile;
                            info.CustomAttribute = attribute;
                            string comment = FileVersionInfo.GetVersionInfo(assemblyFile).Comments;
                            if (comment == null)
                                comment = string.Empty;
                            info.AssemblyComment = comment;
                            if (validator != null) {
                                if (!validator.Validate(assembly, info)) {
                                    info = null;
                                }
                            }
                        }
                    }
                } catch {
                    info = null;
                }
            }
            return info;
        }
    }

    

    public class NullValidator<U> : IAssemblyValidator<U> {
        public bool Validate(Assembly assembly, U information) {
            return true;
        }
    }

    public class AssemblyInspector<T, U> : AssemblyInspector<T, U, NullValidator<U>> where T : Attribute where U : AssemblyInformation<T>, new() {
        public AssemblyInspector() : base() { }
    }
}
