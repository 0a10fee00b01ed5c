/*
 * Keeps a pool of reusable Unity objects split into an available list and an in-use list, leaving
 * creation, reparenting and start-up of each object to subclasses. Initialize must run first,
 * since it creates both lists and pre-fills the pool by calling Instantiate. GetFromPool moves an
 * object from available to used and starts its lifecycle. StoreToPool or RetrieveAllUsedPool move
 * objects back and reparent them under PoolParent.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVILIO {
    public abstract class BaseObjectPool<T> : CoreObjectPool where T : Object {

        protected Transform PoolParent;

        private List<T> _availablePool;
        private List<T> _usedPool;

        /// <summary>
        /// Total of every object the pool created, whether free or handed out.
        /// </summary>
        public int PoolCount { get { return _availablePool.Count + _usedPool.Count; } }

        public virtual T GetFromPool() {
            // An empty pool grows by exactly one object instead of failing, so callers always get
            // an object, at the cost of an Instantiate and a warning.
            if (_availablePool.Count == 0) {
                Debug.LogWarning("Pool Not Available, Increasing Pool Size");
                IncreasePoolCount(1);
            }

            var obj = _availablePool[0];
            _availablePool.RemoveAt(0);
            _usedPool.Add(obj);

            StartLifecycle(obj);

            return obj;
        }

        public virtual void StoreToPool(T obj) {
            // Returned objects go to the front, so the most recently stored object is the next one
            // handed out.
            _availablePool.Insert(0, obj);
            _usedPool.Remove(obj);

            SetParent(obj);
        }

        public void IncreasePoolCount(int increase) {
            for (int i = 0; i < increase; i++) {
                var obj = Instantiate();
                _availablePool.Add(obj);
            }
        }

        /// <summary>
        /// Only grows the pool: with 5 objects, SetPoolCount(8) adds 3, while SetPoolCount(2)
        /// changes nothing.
        /// </summary>
        public void SetPoolCount(int count) {
            int prevCount = PoolCount;

            if (PoolCount < count) {
                int increase = count - PoolCount;
                IncreasePoolCount(increase);
            }
        }

        public void RetrieveAllUsedPool() {
            foreach (T obj in _usedPool) {
                SetParent(obj);
            }

            // Every used object becomes available again at the front of the list, after being
            // reparented.
            _availablePool.InsertRange(0, _usedPool);
            _usedPool.Clear();
        }

        protected void Initialize(int poolSize, Transform poolParent) {
            PoolParent = poolParent;

            _availablePool = new List<T>();
            _usedPool = new List<T>();

            IncreasePoolCount(poolSize);
        }

        protected abstract void StartLifecycle(T obj);
        protected abstract void SetParent(T obj);
        protected abstract T Instantiate();

        /// <summary>
        /// The non-generic interface forwards to the typed methods; StoreToPool casts, so passing
        /// an object of another type throws InvalidCastException.
        /// </summary>
        Object CoreObjectPool.GetFromPool() {
            return GetFromPool();
        }

        void CoreObjectPool.StoreToPool(Object obj) {
            StoreToPool((T)obj);
        }
    }
}
