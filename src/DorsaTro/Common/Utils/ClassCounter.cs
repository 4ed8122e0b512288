/*
 * Tallies objects by the short name of their runtime type and prints the counts to the console.
 */
using System;
using System.Collections.Generic;

namespace DorsaTro.Common.Utils
{
    public class ClassCounter
    {
        public void Add<T>( List<T> items) where T : class 
        {
            foreach (var item in items)
            {
                object obj = item;
                this.Add(obj);

            }
        }

        public void Add(object obj)
        {
            // Types with the same name in different namespaces share one count, and a null object
            // throws here.
            string className = obj.GetType().Name;
            if(!dictionary.ContainsKey (className))
            {
                dictionary[className] = 0;
            }

            dictionary[className]++;
        }

        public void Report()
        {
            foreach (var rec in dictionary)
            {
                // The count is right-aligned in six columns before the type name, in the order the
                // dictionary enumerates.
                Console.WriteLine("{0,6:d} {1}", rec.Value, rec.Key);
            }
            Console.WriteLine();
        }

        public void Clear()
        {
            this.dictionary.Clear();
        }

        public int Count { get { return this.dictionary.Count; } }

        Dictionary<string, int> dictionary = new Dictionary<string, int>();
    }
    
}
