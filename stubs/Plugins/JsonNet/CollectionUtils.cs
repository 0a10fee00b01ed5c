// Stands in for the collection helpers of the Unity build of Json.NET, where CollectionUtils is
// public (the NuGet Newtonsoft.Json keeps it internal). Only the two checks UtilExtension calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    public static class CollectionUtils
    {
        public static bool IsCollectionType(Type type)
        {
            return type.IsArray || typeof(ICollection).IsAssignableFrom(type) || ImplementsGeneric(type, typeof(ICollection<>));
        }

        public static bool IsDictionaryType(Type type)
        {
            return typeof(IDictionary).IsAssignableFrom(type) || ImplementsGeneric(type, typeof(IDictionary<,>));
        }

        private static bool ImplementsGeneric(Type type, Type generic)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == generic)
                return true;
            foreach (Type i in type.GetInterfaces())
                if (i.IsGenericType && i.GetGenericTypeDefinition() == generic)
                    return true;
            return false;
        }
    }
}
