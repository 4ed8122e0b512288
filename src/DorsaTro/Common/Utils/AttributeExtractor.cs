/*
 * Loads an assembly file from disk and returns the first assembly-level attribute of type T, or
 * null when there is none.
 */
using System;
using System.Reflection;

namespace DorsaTro.Common.Utils
{
    public static class AttributeExtractor
    {
        public static T Extract<T>(string filepath) where T : Attribute
        {

            T attribute = null;

            // Any failure, such as a missing file or a file that is not an assembly, yields null
            // instead of an exception.
            try
            {
                Assembly asm = Assembly.LoadFile(filepath);
                if (asm != null)
                {
                    object[] attrs = asm.GetCustomAttributes(typeof(T), false);
                    if (attrs.Length > 0)
                    {
                        attribute = attrs[0] as T;
                    }
                }
            }
            catch
            {
                attribute = null;
            }

            return attribute;
        }


    }
}
