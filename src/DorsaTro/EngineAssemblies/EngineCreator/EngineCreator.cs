using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using DorsaTro.Common.Utils;
using DorsaTro.FileHeaders;
using DorsaTro.Attributes;
using DorsaTro.Common.FileHandling;
using DorsaTro.Common;
using DorsaTro.Common.Properties;
using DorsaTro.Common.IO;

namespace DorsaTro.EngineAssemblies.EngineCreator
{
    /// <summary>
    /// Contains all the functions for dealing with Config Suite Engine DLLs
    /// </summary>
    public static class EngineCreator
    {
        #region Public Methods

        /// <summary>
        /// Create an IEngine instance from an engine assembly information entry
        /// </summary>
        /// <param name="engineInfo">The engine assembly information that contains the Engine Code</param>
        /// <returns>IEngine instance</returns>
        public static IEngine Create(EngineAssemblyInformation engineInfo)
        {
            // Any failure while decrypting, loading or creating is turned into null, so a missing
            // or corrupt plug-in reads the same as one with no engine.
            try
            {
                // Load the de-encrypted module from the memory stream into the parent engine
                return Create(Assembly.Load(Encryption.DecryptFile(engineInfo.AssemblyFile,
                    Encryption.EncryptionKey, true)));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Create an IEngine instance from an assemvly in memory
        /// </summary>
        /// <param name="assembly">An assembly with an IEngine Interface in it</param>
        /// <returns>IEngine instance</returns>
        public static IEngine Create(Assembly assembly)
        {
            // Only exported types marked with EngineImplementationAttribute are tried. The first
            // one that yields an IEngine wins; a marked type that is not an IEngine is still
            // constructed and then skipped.
            IEngine createdEngine = null;

            try
            {
                if (assembly != null)
                {
                    // Get a list of all of the types in this database
                    Type[] objectList = assembly.GetExportedTypes();

                    if (objectList != null)
                    {
                        // Look at each of the types in this assembly, and find the one that has the attribute attached
                        foreach (Type type in objectList)
                        {
                            if (type.GetCustomAttributes(typeof(EngineImplementationAttribute), false).Length > 0)
                            {
                                // Create an instance of the object
                                object engineClass = Activator.CreateInstance(type);

                                // Verify that it implements the IEngine Interface
                                if (engineClass is IEngine)
                                {
                                    // Cast it to an IEngine
                                    createdEngine = engineClass as IEngine;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Ignore this object - it doesn't contain what we want
                createdEngine = null;
                // The exception is passed as a format argument, but the format string has no
                // placeholder, so only the fixed text is printed.
                Console.WriteLine("Error Creating Engine DLL: ", ex);
            }

            return createdEngine;
        }

        /// <summary>
        /// Pass control off to the appropriate engine to decipher a CAN message
        /// </summary>
        /// <param name="message">The message to decode</param>
        /// <returns>A human readable string</returns>
        public static string Decode(CanError message)
        {
            // Pass it off to the appropriate engine
            IEngine engine = MostRecentEngineFor(message.EngineTypeCode);

            // With no engine for the type code, the raw trouble code is put into a resource
            // message instead of being decoded.
            return engine == null ? 
                string.Format(Standard_Common_Resources.UnknownCANEngineFaultCode, message.TroubleCode) :
                engine.DecodeTroubleCode(message.TroubleCode);
        }

        /// <summary>
        /// Find the most recent engine DLL of the requested type
        /// </summary>
        /// <param name="engineType">The type of dll to look for</param>
        /// <returns>The most recent engine found of this type</returns>
        public static IEngine MostRecentEngineFor(UInt16 engineType)
        {
            IEngine retVal;
            // We can stash the engines away in a cache because they are re-usable.
            if (!engineCache.TryGetValue(engineType, out retVal))
            {
                EngineAssemblyInformation matchEngine = null;
                // Find the engine information: prefer the newest main version (ie 1.1.44.101 vs... 1.5.9.20
                // if the module isn't installed, ignore it and look for any other modules
                foreach (EngineAssemblyInformation info in CANInfoCache.AssemblyList)
                {
                    // An entry replaces the current choice when its interface version is higher,
                    // or equal with a newer engine version.
                    if (info.CustomAttribute.EngineTypeCode == engineType &&
                        IsInfoMoreRecentThan(matchEngine, info))
                        matchEngine = info;

                    // This sits inside the loop, so the best match so far is created again on
                    // every later entry; the last creation gives the cached result.
                    if (matchEngine != null)
                        retVal = Create(matchEngine);
                }
                // Save off the engine instance.  It may be null, which is fine, and at least in the case of broken
                // engine files, we won't keep trying to load the same broken engine files over and over.
                engineCache[engineType] = retVal;
            }
            return retVal;
        }

        /// <summary>
        /// Returns the EngineFileAttribute associated with a loaded assembly
        /// </summary>
        /// <param name="module">The loddaded CANEngine.DLL</param>
        /// <returns>An EngineFileAttribute associated with the loaded Assembly</returns>
        public static EngineFileAttribute AttributeFor(Assembly module)
        {
            EngineFileAttribute retValue = null;
            object[] attributes = module.GetCustomAttributes(typeof(EngineFileAttribute), false);

            // Null is returned unless exactly one EngineFileAttribute is present.
            if (attributes.Length == 1)
            {
                retValue = attributes[0] as EngineFileAttribute;
            }
            return retValue;
        }

        /// <summary>
        /// Check that an loaded assembly contains the latest EngineFileAttribute and CANEngine interface version information
        /// and have valid binary files.
        /// </summary>
        /// <param name="module">The loaded CANEngine.DLL</param>
        /// <returns>True if all the version information matches,
        /// false if any of the version information is wrong, or a missing</returns>
        public static bool Validate(Assembly module)
        {
            bool retValue = false;

            // Try and load in the File Header Information.
            try
            {
                // ... load the EngineFileAttribute associated with this engine
                EngineFileAttribute attribute = AttributeFor(module);
                if (attribute != null)
                {
                    retValue = Validate(module, attribute);
                }
                else
                    Console.WriteLine("Engine DLL does not define EngineFileAttribute");
            }
            catch (Exception e)
            {
                Console.WriteLine("Error Verifying Engine DLL: ", e);
                retValue = false;
            }
            return retValue;
        }

        /// <summary>
        /// Check that an loaded assembly contains the latest EngineFileAttribute and CANEngine interface version information
        /// and have valid binary files.
        /// </summary>
        /// <param name="module">The loaded CANEngine.DLL</param>
        /// <returns>True if all the version information matches,
        /// false if any of the version information is wrong, or a missing</returns>
        public static bool Validate(Assembly module, EngineFileAttribute fileAttribute)
        {
            bool retValue = false;

            // ... create an IEngine interface to ask what the binary files are named.
            IEngine discreteEngineDLL = Create(module);

            if (fileAttribute == null)
                Console.WriteLine("Missing EngineFileAttribute in Engine DLL");
            else if (discreteEngineDLL == null)
                Console.WriteLine("Engine DLL does not support IEngine Interface");
            else
            {
                // ... then check the binary information headers contained inside the binary files themselves
                BinaryReader reader = new BinaryReader(new MemoryStream(
                    discreteEngineDLL.ExecutableEngineCode));
                try
                {
                    Console.WriteLine("Verifying EngineFile Header for Module: " +
                        fileAttribute.Description);

                    EngineFileHeader fileHeader = new EngineFileHeader(reader);

                    Console.WriteLine("Completed Verifying EngineFile Header for Module: " +
                        fileAttribute.Description);

                    // Validate the header matches the EngineFileAttribute we were told to expect
                    retValue = (
                    // Check the engine version...
                        VerifyValue<byte>(fileHeader.EngineMajorVersion,
                        fileAttribute.EngineMajorVersion, "EngineMajorVersion") &&
                        VerifyValue<byte>(fileHeader.EngineMinorVersion,
                        fileAttribute.EngineMinorVersion, "EngineMinorVersion") &&
                        VerifyValue<byte>(fileHeader.EngineBuildVersion,
                        fileAttribute.EngineBuildVersion, "EngineBuildVersion") &&
                        VerifyValue<UInt16>(fileHeader.EngineTypeCode,
                        fileAttribute.EngineTypeCode, "EngineTypeCode") &&
                        VerifyValue<UInt16>(fileHeader.EngineTypeFlags,
                        fileAttribute.EngineTypeFlags, "Flags") &&
                        VerifyValue<UInt16>(fileHeader.FileTypeCode,
                        fileAttribute.FileTypeCode, "FileTypeCode") &&
                        VerifyValue<byte>(fileHeader.MajorVersion,
                        fileAttribute.EngineInterfaceMajorVersion, "MajorVersion") &&
                        VerifyValue<byte>(fileHeader.MinorVersion,
                        fileAttribute.EngineInterfaceMinorVersion, "MinorVersion"));

                    if (retValue)
                    {
                        Console.WriteLine("Binary validation succeed for Module " +
                            fileAttribute.Description);
                    }
                    else
                    {
                        Console.WriteLine("Binary validation failed for Module " +
                            fileAttribute.Description);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error Verifying EngineFile Headers for Module " +
                        e.Message);
                }
                finally
                {
                    reader.Close();
                }
            }
            return retValue;
        }

        #endregion

        #region Private Methods

        private static bool VerifyValue<T>(T value1, T value2, string type)
        {
            bool retValue = true;
            if (!value1.Equals(value2))
            {
                Console.WriteLine("Wrong Engine {0} Version.  Expected: {1} Found: {2}",
                    type, value1, value2);
                retValue = false;
            }
            return retValue;
        }

        /// <summary>
        /// Indicates whether one ASA Engine Information structure represents a version
        /// which is newer than another Information structure
        /// </summary>
        /// <param name="firstEngine">The original (possibly null) engine info</param>
        /// <param name="secondEngine">The new engine info</param>
        /// <returns>True if the second engine info represents a newer, or the first is null</returns>
        private static bool IsInfoMoreRecentThan(
            EngineAssemblyInformation firstEngine,
            EngineAssemblyInformation secondEngine)
        {
            bool retVal = false;
            if (firstEngine == null)
                retVal = true;
            else
            {
                UInt16 firstModuleVersion =
                    ModuleVersion.Combine(firstEngine.CustomAttribute.EngineInterfaceMajorVersion,
                                          firstEngine.CustomAttribute.EngineInterfaceMinorVersion);
                UInt16 secondModuleVersion =
                    ModuleVersion.Combine(secondEngine.CustomAttribute.EngineInterfaceMajorVersion,
                                          secondEngine.CustomAttribute.EngineInterfaceMinorVersion);

                EngineVersion firstEngineVersion =
                    new EngineVersion(firstEngine.CustomAttribute.EngineMajorVersion,
                                        firstEngine.CustomAttribute.EngineMinorVersion,
                                        firstEngine.CustomAttribute.EngineBuildVersion);
                EngineVersion secondEngineVersion =
                    new EngineVersion(secondEngine.CustomAttribute.EngineMajorVersion,
                                        secondEngine.CustomAttribute.EngineMinorVersion,
                                        secondEngine.CustomAttribute.EngineBuildVersion);
                // Interface version takes priority: 2.0 with engine 1.0.0 beats 1.9 with engine
                // 9.9.9.
                retVal = secondModuleVersion > firstModuleVersion ||
                        (secondModuleVersion == firstModuleVersion
                    && secondEngineVersion.NewerVersionThan(firstEngineVersion));
            }
            return retVal;
        }

        /// <summary>
        /// Keyed by engine type code; a null value marks a code already tried with no usable
        /// engine.
        /// </summary>
        private static Dictionary<UInt16, IEngine> engineCache = new Dictionary<ushort,IEngine>();

        #endregion
    }
}
