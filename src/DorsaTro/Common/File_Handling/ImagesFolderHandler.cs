using System;
using System.IO;
using Microsoft.Win32;
using System.Security.Principal;

namespace DorsaTro.Common.File_Handling
    {
    public static class ImagesFolderHandler
        {
        private static string m_ImagesFolder;

        /// <summary>
        /// The folder under common application data is the fallback, used when the registry has no
        /// path.
        /// </summary>
        static ImagesFolderHandler()
            {
            string rootFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            m_ImagesFolder = Path.Combine(rootFolder, StringDecoder.Decode("ᒭᓎᓎᓙᒉᒼᓎᓊᒉᒮᓕᓎᓌᓝᓛᓘᓗᓒᓌᓜᒉᒹᒵᒬᓅᒭᒼᒮᒉᒬᓘᓗᓏᓒᓐᓞᓛᓊᓝᓒᓘᓗᒉᒼᓞᓒᓝᓎᓅᒲᓖᓊᓐᓎᓜ"));

            try
                {
                // Creation failure is ignored, so the folder may not exist afterwards.
                Directory.CreateDirectory(ImagesFolder);
                }
            catch { } // The rest of the code has logic in case the below fails
            }

        /// <summary>
        /// This is the root folder
        /// </summary>
        public static string ImagesFolder
            {
            // Each read checks the registry again and, if a path is found, replaces the cached
            // fallback, so the value can change between calls.
            get
                {
                try
                    {
                    RegistryKey serviceKey = Registry.LocalMachine.OpenSubKey(StringDecoder.Decode("ᒼᒸᒯᒽᓀᒪᒻᒮᓅᒭᓎᓎᓙᒉᒼᓎᓊᒉᒮᓕᓎᓌᓝᓛᓘᓗᓒᓌᓜᒉᒹᒵᒬ"));
                    if ( serviceKey != null )
                        {
                        string imagesLocation = serviceKey.GetValue(StringDecoder.Decode("ᒲᓖᓊᓐᓎᒯᓒᓕᓎᓜᒹᓊᓝᓑ")) as string;
                        if ( imagesLocation != null )
                            m_ImagesFolder = imagesLocation;
                        serviceKey.Close();
                        }
                    }
                catch { } // May fail so we have other code to take care of this

                return m_ImagesFolder;
                }
            set
                {
                try
                    {
                    // The key is opened for writing under the local machine hive, which usually
                    // needs elevated rights; any failure is silently ignored and the value is not
                    // kept.
                    RegistryKey serviceKey = Registry.LocalMachine.OpenSubKey(StringDecoder.Decode("ᒼᒸᒯᒽᓀᒪᒻᒮᓅᒭᓎᓎᓙᒉᒼᓎᓊᒉᒮᓕᓎᓌᓝᓛᓘᓗᓒᓌᓜᒉᒹᒵᒬ"), true);
                    if ( serviceKey != null )
                        {
                        // The new value is not cached, so later reads return it only if the
                        // registry write succeeded.
                        serviceKey.SetValue(StringDecoder.Decode("ᒲᓖᓊᓐᓎᒯᓒᓕᓎᓜᒹᓊᓝᓑ"), value);
                        serviceKey.Close();
                        }
                    }
                catch { } // May fail when more code has been executed so we will catch that here
                }
            }
        } // Class
    } // Namespace
