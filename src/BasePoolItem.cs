/*
 * Remembers its pool and key so EndLifecycle can return it there; StartLifecycle must run first.
 */
using UnityEngine;

namespace TELVILIO {
	public class BasePoolItem : MonoBehaviour {
		
		private CoreObjectPool _pool;
		private Object _item;

		public virtual void StartLifecycle (CoreObjectPool pool, Object item) {
			_pool = pool;
			_item = item;
		}

		public virtual void EndLifecycle () {
			_pool.StoreToPool(_item);
		}
		
	}

}
