/*
 * Root of the singleton registry keyed by type; Destroy clears every stored instance at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace TELVILIO {
	public class BaseSystem {
		protected static Dictionary<System.Type, BaseSystem> Instances;

		public static void Destroy() {
			Instances = null;
		}
	}
}
