/*
 * Turns buffered resources into DSEDictionaryEntry records. Values already of that type are merged
 * as given, while any other value becomes an invariant string plus an assembly-qualified type
 * name, with bitmaps stored as base64 PNG. Each name replaces the store's entry for the same
 * culture, base name and name, reusing the existing entry object when there is one. After every
 * Generate the culture's store is saved and the buffer starts empty.
 */
using System;
using System.IO;
using System.Drawing;
using System.Resources;
using System.Collections;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.ComponentModel.Design;
using DorsaTro.Common.Dictionary;
using System.Runtime.InteropServices;

namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// Buffers entries by name and writes them into PELRETODictionary for one base name and culture
    /// only when Generate runs, either directly or through Close or Dispose.
    /// </summary>
    [ComVisible(true)]
    public class PELRETOResourceWriter : IResourceWriter
    {
        public PELRETOResourceWriter(string baseName, System.Globalization.CultureInfo culture)
        {
            this.baseName = baseName;
            this.culture = culture;
            // SortedList keeps names in sorted order, so Generate processes entries by name rather
            // than by insertion.
            this.resourceDictionary = new System.Collections.SortedList();
        }

        public void Close()
        {
            Dispose(true);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // The buffer is never null after construction, so Close and Dispose always run
            // Generate and save, even twice if both are called.
            if (disposing && resourceDictionary != null)
            {
                Generate();
            }
        }

        public void AddResource(string name, Object value)
        {
            if (name == null)
            {
                throw new System.ArgumentNullException("name");
            }

            // The first value buffered for a name wins; later adds of that name before Generate
            // are dropped silently.
            if (resourceDictionary.Contains(name) == false)
            {
                resourceDictionary.Add(name, value);
            }
        }

        public void AddResource(string name, string value)
        {
            AddResource(name, (Object)value);
        }

        public void AddResource(string name, DSEDictionaryEntry value)
        {
            AddResource(name, (Object)value);
        }

        public void AddResource(string name, Byte[] value)
        {
            AddResource(name, (Object)value);
        }

        public void Generate()
        {
            if (resourceDictionary.Count > 0)
            {
                foreach (DictionaryEntry resourceEntry in resourceDictionary)
                {
                    // Null values are skipped and so never remove or overwrite a stored entry.
                    if (resourceEntry.Value != null)
                    {
                        DSEDictionaryEntry dsResourceEntry = resourceEntry.Value as DSEDictionaryEntry;
                        
                        if (dsResourceEntry != null)
                        {
                            GenerateDictionaryEntry(dsResourceEntry);
                        }
                        else
                        {
                            GenerateResourceEntry(resourceEntry.Key.ToString(), resourceEntry.Value);
                        }
                    }
                }
                
                DSEDictionary.Save(culture.Name);
                
                // A new list rather than a cleared one; the writer stays usable for further adds.
                resourceDictionary = new System.Collections.SortedList();
            }
            else
            {
                // Even with nothing buffered, the store for this culture is saved.
                DSEDictionary.Save(culture.Name);
            }
        }

        /// <summary>
        /// helper to generate a PELRETODictionaryEntry.
        /// </summary>
        private void GenerateDictionaryEntry(DSEDictionaryEntry resourceEntry)
        {
            // Strings get a null type, and any other value gets its assembly-qualified type name.
            resourceEntry.ResourceType = GetResourceType(resourceEntry.Value);

            // Removing and re-adding replaces the entry; when one existed, that existing object
            // goes through CopyAttributes with the new entry and is put back instead of the new
            // one.
            DSEDictionaryEntry deleteEntry = DSEDictionary.Remove(culture.Name, baseName, resourceEntry.Name);
            
            if (deleteEntry != null)
            {
                deleteEntry.CopyAttributes(resourceEntry);
                
                DSEDictionary.Add(culture.Name, deleteEntry);
            }
            else
            {
                DSEDictionary.Add(culture.Name, resourceEntry);
            }
        }

        /// <summary>
        /// helper to generate a PELRETODictionaryEntry from value / name pair.
        /// </summary>
        private void GenerateResourceEntry(string entryName, object value)
        {
            DSEDictionaryEntry resourceEntry = null;

            if (value is System.Resources.ResXDataNode)
            {
                // A ResXDataNode is resolved to its actual value first, with no type resolution
                // service, so the conversions below see the real type.
                value = ((System.Resources.ResXDataNode)value).GetValue((ITypeResolutionService)null);
            }

            string value4String = GetResourceString(value);
            string value4Type = GetResourceType(value);

            DSEDictionaryEntry deleteEntry = DSEDictionary.Remove(culture.Name, baseName, entryName);
            
            if (deleteEntry == null)
            {
                resourceEntry = new DSEDictionaryEntry(baseName, entryName, value4String, value4Type);
            }
            else
            {
                // Reusing the removed entry keeps its other fields while only Value and
                // ResourceType change.
                resourceEntry = deleteEntry;                
                resourceEntry.Value = value4String;
                resourceEntry.ResourceType = value4Type;
            }

            DSEDictionary.Add(culture.Name, resourceEntry);
        }
       
        private string GetResourceType(object value)
        {
            string resourceType = null;

            if (!(value is string))
            {
                resourceType = value.GetType().AssemblyQualifiedName;
            }
    
            return resourceType;
        }

        private string GetResourceString(object value)
        {
            string resourceString = null;

            TypeConverter tc = TypeDescriptor.GetConverter(value.GetType());

            // The converter must work both ways, e.g. an int 42 becomes "42" through the invariant
            // culture; a type whose converter cannot parse strings yields null.
            if (tc.CanConvertTo(typeof(string)) && tc.CanConvertFrom(typeof(string)))
            {
                resourceString = tc.ConvertToInvariantString(value);
            }

            // Bitmaps override any converter result with PNG bytes in base64, broken into lines by
            // InsertLineBreaks.
            if (value is Bitmap)
            {
                resourceString = GetBitmapString(value as Bitmap);
            }

            return resourceString;
        }

        private string GetBitmapString(Bitmap bitmap)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);
                
                return Convert.ToBase64String(ms.ToArray(), Base64FormattingOptions.InsertLineBreaks);
            }
        }

        private string baseName;
        private System.Globalization.CultureInfo culture;
        private SortedList resourceDictionary;
    }
}
