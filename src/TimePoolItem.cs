using UnityEngine;

namespace TELVILIO
{
	/// <summary>
	/// Simple timer that allow scheduling the destroy of an object after a certain time
	/// </summary>
	public class TimePoolItem : BasePoolItem {
	    private float _lifeDuration;
		public float LifeTime = 1;

		public override void StartLifecycle(CoreObjectPool pool, Object item)
		{
			base.StartLifecycle(pool, item);
			// The timer restarts each time the item is taken from the pool, so a reused item gets
			// its full LifeTime again.
			_lifeDuration = 0;
		}

		void Update()
		{
			_lifeDuration += Time.deltaTime;
			// LifeTime is in seconds of scaled time, because Time.deltaTime is used.
			if (_lifeDuration >= LifeTime) {
				EndLifecycle();
			}
		}
	}
}
