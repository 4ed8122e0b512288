#define CODE_ANALYSIS

using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;

using DorsaTro.Attributes;
using DorsaTro.Exceptions;

namespace DorsaTro.Common.Factories
{
   /// <summary>
   /// Generic factory keyed by friendly name: each creatable type maps to one name, and each name
   /// maps to one constructor delegate and one attribute. Lookups that miss here fall through to
   /// the optional base factory.
   /// </summary>
   [SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes")]
   public abstract class FactoryBase<CreatedClass, AttributeClass, ConstructorDelegate> : IObjectFactory<CreatedClass>
      where CreatedClass : class
      where AttributeClass : FactoryAttribute
      where ConstructorDelegate : class
   {
      // The base Factory class that this one extends
      private FactoryBase<CreatedClass, AttributeClass, ConstructorDelegate> _baseFactory    = null;
      // The constructors indexed by their registration friendly name
      private Dictionary<string, ConstructorDelegate> _constructors                          = new Dictionary<string, ConstructorDelegate>();
      // The registration friendly names indexed by their class type
      private Dictionary<Type, string> _registeredTypeNames                                  = new Dictionary<Type, string>();
      // The attributes of the constructors registered indexed by their registration friendly name
      private Dictionary<string, AttributeClass> _attributes                                 = new Dictionary<string, AttributeClass>();
      // A record of assemblies that have been registered with this factory
      private List<Assembly> _assembliesRegisteredWithThisFactory                            = new List<Assembly>();
      // A factory lock object to ensure thread safety
      private object _lock                                                                   = new object();
      
      /// <summary>
      /// A null factory makes this a root factory, so lookups that miss throw instead of
      /// delegating.
      /// </summary>
      protected FactoryBase(FactoryBase<CreatedClass, AttributeClass, ConstructorDelegate> factory)
      {
         _baseFactory = factory;
      }
      
      public string FriendlyNameFor(CreatedClass item)
      {
         return FriendlyNameFor(item.GetType());
      }

      public string FriendlyNameFor(Type type)
      {
         return FriendlyNameFor(type, true);
      }

      /// <summary>
      /// When throwIfMissing is false, a type unknown to the whole chain returns null. A base
      /// factory is still asked with the same flag, so only the root of the chain can throw.
      /// </summary>
      public string FriendlyNameFor(Type type, bool throwIfMissing)
      {
         string retval = null;
         lock (_lock)
         {
            if (!_registeredTypeNames.TryGetValue(type, out retval))
            {
               if (null != _baseFactory)
               {
                  retval = _baseFactory.FriendlyNameFor(type, throwIfMissing);
               }
               else if (throwIfMissing)
               {
                  throw new DSEException(string.Format(Strings.UNREGISTERED_TYPE_ID, type.Name));
               }
            }
         }
         return retval;
      }

      /// <summary>
      /// This reads _registeredTypeNames without taking _lock, and it only searches this factory,
      /// never the base. It returns null when no type carries the name.
      /// </summary>
      public Type ClassTypeFor(string friendlyName)
      {
         Type retval = null;
         foreach(KeyValuePair<Type, string> pair in _registeredTypeNames)
         {
            if (pair.Value == friendlyName)
            {
               retval = pair.Key;
               break;
            }
         }
         return retval;
      }

      public IEnumerable<KeyValuePair<string, ConstructorDelegate>> RegisteredItems()
      {
         lock (_lock)
         {
            // The result is a copy taken under the lock, so callers can enumerate it while other
            // registrations continue.
            Dictionary<string, ConstructorDelegate> combined = new Dictionary<string, ConstructorDelegate>(_constructors);

            if (null != _baseFactory)
            {
               foreach(KeyValuePair<string, ConstructorDelegate> pair in _baseFactory.RegisteredItems())
               {
                  // Local entries win. A name that exists both here and in the base keeps the
                  // local constructor.
                  if (!combined.ContainsKey(pair.Key))
                  {
                     combined.Add(pair.Key, pair.Value);
                  }
               }
            }
            return combined;
         }
      }

      /// <summary>
      /// Iterates the registered items and their attributes
      /// </summary>
      public IEnumerable<KeyValuePair<string, AttributeClass>> RegisteredItemAttributes()
      {
         lock (_lock)
         {
            // Most of the purposes of this method require collection stability.  Trying to display the results of
            // the results of this enumerator would otherwise be corrupted by continuing assembly registrations.
            Dictionary<string, AttributeClass> combined = new Dictionary<string, AttributeClass>(_attributes);

            if (null != _baseFactory)
            {
               foreach (KeyValuePair<string, AttributeClass> pair in _baseFactory.RegisteredItemAttributes())
               {
                  // As in RegisteredItems, local entries win. A name that exists both here and
                  // in the base keeps the local attribute.
                  if (!combined.ContainsKey(pair.Key))
                  {
                     combined.Add(pair.Key, pair.Value);
                  }
               }
            }
            return combined;
         }
      }

      /// <summary>
      /// Finds and registers all [Constructor]'s within an assembly to this instance of the factory.
      /// </summary>
      /// <param name="thisAssembly">
      /// The assembly whose tagged constructors are to be registered.
      /// </param>
      public void RegisterPrivateAssembly(Assembly thisAssembly)
      {
         lock (_lock)
         {
            // An assembly is scanned at most once per factory, and it is skipped entirely if the
            // direct base already scanned it. Only one level of base is checked here.
            bool shouldRegister = !_assembliesRegisteredWithThisFactory.Contains(thisAssembly);

            if ((null != _baseFactory) && (_baseFactory._assembliesRegisteredWithThisFactory.Contains(thisAssembly)))
            {
               shouldRegister = false;
            }

            if (shouldRegister)
            {
               // TagFound runs for every tagged method while _lock is still held. The lock is a
               // Monitor, so TagFound can re-enter it on the same thread.
               AttributeFinder<AttributeClass, ConstructorDelegate>.FindTaggedMethods(thisAssembly, typeof(CreatedClass), TagFound);
               _assembliesRegisteredWithThisFactory.Add(thisAssembly);
               // The hook runs inside the lock, after the assembly is recorded, so overrides
               // should not block on other threads that use this factory.
               AssemblyRegistered(thisAssembly);
            }
         }
      }

      public void DeRegisterClass(Type type)
      {
         lock (_lock)
         {
            // This throws when the type is registered nowhere in the chain. When the type only
            // exists in the base, the name comes from the base and the local removes do nothing.
            string friendlyName = FriendlyNameFor(type);
            _constructors.Remove(friendlyName);
            _attributes.Remove(friendlyName);
            _registeredTypeNames.Remove(type);
         }
      }

      public void DeRegisterClass(string friendlyName)
      {
         lock (_lock)
         {
            // An unknown name makes type null, and Dictionary.Remove(null) throws
            // ArgumentNullException.
            Type type = ClassTypeFor(friendlyName);
            _constructors.Remove(friendlyName);
            _attributes.Remove(friendlyName);
            _registeredTypeNames.Remove(type);
         }
      }

      private void TagFound(Type classType, AttributeClass attribute, ConstructorDelegate constructor)
      {
         string friendlyName = attribute.FactoryFriendlyName;
         lock (_lock)
         {
            // Set when the base factory already holds this very registration
            bool registeredByBase = false;

            if (_baseFactory != null)
            {
               // A clash with the base is allowed only when name, type, constructor and attribute
               // all match exactly. In that case the entry is not duplicated locally.
               if (   _baseFactory._constructors.ContainsKey(friendlyName)
                   || _baseFactory._registeredTypeNames.ContainsKey(classType)
                  )
               {
                  bool isIdentical = false;
                  try
                  {
                     // Delegate == compares target and method, but attributes are compared by
                     // reference. A missing key throws KeyNotFoundException, and the catch below
                     // turns that into a mismatch.
                     isIdentical =    (_baseFactory._constructors[friendlyName] == constructor)
                                   && (_baseFactory._registeredTypeNames[classType] == friendlyName)
                                   && (_baseFactory._attributes[friendlyName] == attribute);
                  }
                  catch
                  {
                     isIdentical = false;
                  }

                  if (!isIdentical)
                  {
                     throw new DSEException(Strings.DUPLICATE_CONSTRUCTOR_IDS_INDIRECT, new object[] { friendlyName });
                  }

                  registeredByBase = true;
               }
            }

            if (!registeredByBase)
            {
               // Within one factory, a friendly name and a class type may each be registered only
               // once.
               if (_constructors.ContainsKey(friendlyName))
               {
                  throw new DSEException(Strings.DUPLICATE_CONSTRUCTOR_IDS_DIRECT, new object[] { friendlyName });
               }

               if (_registeredTypeNames.ContainsKey(classType))
               {
                  throw new DSEException(Strings.ITEM_TYPE_USED_MULTIPLE_TIMES, new object[] { classType.Name });
               }

               _constructors[friendlyName] = constructor;
               _registeredTypeNames[classType] = friendlyName;
               _attributes[friendlyName] = attribute;
            }
         }

         // The hook is called outside the lock, and it fires even when the base already held the
         // registration.
         Registered(friendlyName, classType, constructor);
      }

      protected virtual void Registered(string friendlyName, Type type, ConstructorDelegate constructor)
      {
      }

      protected virtual void AssemblyRegistered(Assembly assembly)
      {
      }

      protected List<string> ConstructorFriendlyNames
      {
         get
         {
            // Only local names are returned, never the base factory's names. The list is built
            // without taking _lock.
            return _constructors.Keys.ToList();
         }
      }
      
      public ConstructorDelegate ConstructorFor(string friendlyName)
      {
         ConstructorDelegate constructor = null;

         lock (_lock)
         {
            if (!_constructors.TryGetValue(friendlyName, out constructor))
            {
               if (null != _baseFactory)
               {
                  constructor = _baseFactory.ConstructorFor(friendlyName);
               }
               else
               {
                  // Only the root factory throws. Every lower factory delegates, so a miss always
                  // ends in the root's exception.
                  throw new DSEException(string.Format(Strings.CONSTRUCTOR_NOT_REGISTERED_DIRECT_CALL, friendlyName));
               }
            }
         }
         return constructor;
      }
      
      public AttributeClass AttributeFor(string friendlyName)
      {
         AttributeClass attribute = default(AttributeClass);
         lock (_lock)
         {
            if (!_attributes.TryGetValue(friendlyName, out attribute))
            {
               if (null != _baseFactory)
               {
                  attribute = _baseFactory.AttributeFor(friendlyName);
               }
               else
               {
                  throw new DSEException(string.Format(Strings.CONSTRUCTOR_ATTRIBUTES_NOT_REGISTERED_DIRECT_CALL, friendlyName));
               }
            }
         }
         return attribute;
      }
   }
}
