using UnityEngine;

namespace TELVILIO {
    /// <summary>
    /// A pool seen without its item type, so that a pooled item can hand itself back.
    /// </summary>
    public interface CoreObjectPool {
        Object GetFromPool();
        void StoreToPool(Object obj);
    }
}
