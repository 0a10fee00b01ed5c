/*
 * Builds concrete pools on top of BaseObjectPool, one for plain GameObjects and one for
 * components. Each clones either a template object or a prefab loaded from a resource path, and
 * parents every clone under the pool parent.
 */
using UnityEngine;

namespace TELVILIO {
    public class ObjectPool : BaseObjectPool<GameObject> {
        private GameObject _objectTemplate;
        private string _objectPath;

        /// <summary>
        /// The fields are set before Initialize because Initialize already calls Instantiate to
        /// pre-fill the pool.
        /// </summary>
        public ObjectPool(GameObject template, int poolSize, Transform poolParent) {
            _objectTemplate = template;
            _objectPath = string.Empty;

            Initialize(poolSize, poolParent);
        }

        public ObjectPool(string prefabPath, int poolSize, Transform poolParent) {
            _objectTemplate = null;
            _objectPath = prefabPath;

            Initialize(poolSize, poolParent);
        }

        protected override GameObject Instantiate() {
            // A template takes precedence; the path is only used when the pool was built from a
            // prefab path, where the template is null.
            if (_objectTemplate != null) {
                return UtilGeneral.InstantiateObject(_objectTemplate.gameObject, PoolParent);
            } else {
                return UtilGeneral.InstantiateObject(_objectPath, PoolParent);
            }
        }

        protected override void SetParent(GameObject obj) {
            UtilGeneral.SetParent(obj, PoolParent);
        }

        /// <summary>
        /// Objects that carry a BasePoolItem are handed this pool when taken out; objects without
        /// one are returned unchanged.
        /// </summary>
        protected override void StartLifecycle(GameObject obj) {
            var item = obj.GetComponent<BasePoolItem>();
            if (item != null) {
                item.StartLifecycle(this, obj);
            }
        }
    }

    public class ObjectPool<T> : BaseObjectPool<T> where T : Component {
        private T _objectTemplate;
        private string _objectPath;

        /// <summary>
        /// As in the GameObject pool, the template and path must be set before Initialize creates
        /// the first instances.
        /// </summary>
        public ObjectPool(T template, int poolSize, Transform poolParent) {
            _objectTemplate = template;
            _objectPath = string.Empty;

            Initialize(poolSize, poolParent);
        }

        public ObjectPool(string prefabPath, int poolSize, Transform poolParent) {
            _objectTemplate = null;
            _objectPath = prefabPath;

            Initialize(poolSize, poolParent);
        }

        protected override T Instantiate() {
            if (_objectTemplate != null) {
                // The clone is made from the template's GameObject, and the component of type T is
                // returned from the copy.
                return UtilGeneral.InstantiateObject<T>(_objectTemplate.gameObject, PoolParent);
            } else {
                return UtilGeneral.InstantiateObject<T>(_objectPath, PoolParent);
            }
        }

        protected override void SetParent(T obj) {
            UtilGeneral.SetParent(obj.gameObject, PoolParent);
        }

        protected override void StartLifecycle(T obj) {
            var item = obj.GetComponent<BasePoolItem>();
            if (item != null) {
                item.StartLifecycle(this, obj);
            }
        }
    }
}
