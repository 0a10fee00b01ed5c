/*
 * Lazily creates one instance per concrete type T and caches it in the Instances dictionary keyed
 * by type, so repeated calls for the same T return the same object.
 */
using System;
using System.Collections.Generic;

namespace TELVILIO
{
    public class BasePersistenceSystem<T> : BaseSystem where T : BasePersistenceSystem<T>, new()
    {
        public static T GetInstance()
        {
            if (Instances == null)
            {
                Instances = new Dictionary<Type, BaseSystem>();
            }

            Type type = typeof(T);
            if (!Instances.ContainsKey(type))
                Instances[type] = new T();

            return Instances[type] as T;
        }
    }
}
