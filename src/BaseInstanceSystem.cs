/*
 * Stores one deserialized object per type T in the shared Instances map. SyncDataWithJson must run
 * first to build and store it. GetInstance then returns it, or logs an error and returns null
 * while it is absent.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;
using UnityEngine;

namespace TELVILIO {
	public class BaseInstanceSystem<T> : BaseSystem where T : BaseInstanceSystem<T>, new() {

		public static T GetInstance() {
			if(Instances == null) {
				Debug.LogError("Instance " + typeof(T) + " has not been initialized (1)");
				return null;
			}

			Type myClassType = typeof(T);
			if(! Instances.ContainsKey(myClassType)) {
				Debug.LogError("Instance " + typeof(T) + " has not been initialized (2)");
				return null;
			}

			return Instances[myClassType] as T;
		}


		public static void SyncDataWithJson(JToken jsondata) {
			if(Instances == null) {
				Instances = new Dictionary<System.Type, BaseSystem>();
			}

			Type myClassType = typeof(T);
			// Each call replaces any earlier instance stored for T.
			Instances[myClassType] = jsondata.ToObject<T>();
		}
	}
}
