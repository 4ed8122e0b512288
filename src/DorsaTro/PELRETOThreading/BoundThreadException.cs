using System;

namespace DorsaTro.PELRETOThreading
{
   /// <summary>
   /// This exception can be thrown when objects of a certain thread have
   /// been bound to that thread and are used off that thread.
   /// </summary>
   public class BoundThreadException : Exception
   {
      /// <summary>
      /// Carries only a message, with no inner exception.
      /// </summary>
      public BoundThreadException(string error) : base(error) { }
   }
}
