/*
 * Extension helpers that populate an object from JSON, order a sequence randomly, and end
 * animations and tweens after removing their finish callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Utilities;

namespace TELVILIO
{
	public static class UtilExtension
	{
		#region JToken
		public static void Populate<T>(this JToken token, T obj)
		{
			var serializer    = new JsonSerializer();
			Type objType      = obj.GetType();
			JsonContract con  = serializer.ContractResolver.ResolveContract(objType);
			if (con is JsonObjectContract)
			{
				var c = con as JsonObjectContract;
				foreach (var i in c.Properties)
				{
					// Collection and dictionary properties are nulled first, because Json.NET's
					// Populate would otherwise add to the existing instances; any such property
					// absent from the token stays null.
					if (CollectionUtils.IsCollectionType(@i.PropertyType) || CollectionUtils.IsDictionaryType(@i.PropertyType))
					{
						@i.ValueProvider.SetValue(obj, null);
					}
				}
			}
			serializer.Populate(token.CreateReader(), obj);
		}
		#endregion

		#region Collection (Array, List, Dictionary)
		public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> list)
		{
			// OrderBy is deferred, so each enumeration draws fresh keys and gives a new order.
			return list.OrderBy(a => UnityEngine.Random.Range(0, int.MaxValue));
		}
		#endregion

		#region Animation
		public static void Stop(this ActiveAnimation aa, Animation mAnim)
		{
			aa.onFinished.Clear();
			aa.Finish();
			aa.enabled = false;
			mAnim.Stop();
		}
		#endregion

		#region UITweener
		public static void Stop(this UIPlayTween pt, params UITweener[] mTweens)
		{
			foreach (UITweener i in mTweens)
			{
				i.onFinished.Clear();
				// Listeners are cleared before sampling at factor 1, the end state, so nothing
				// registered earlier fires.
				i.Sample(1f, true);
				i.enabled = false;
			}
		}
		#endregion
	}
}
