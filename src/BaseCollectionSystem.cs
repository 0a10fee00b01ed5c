/*
 * Keeps a collection of typed data records in two forms: a list that keeps order for enumeration,
 * and a dictionary keyed by each record's DataID for lookup. Records come from JSON or are added
 * in batches. One instance per concrete type T lives in the shared Instances map.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

namespace TELVILIO {
	public class BaseCollectionSystem<T, D> : BaseSystem, IEnumerable<D> where T : BaseCollectionSystem<T, D>, new() where D : BaseDataSystem {
		protected List<D> DataList;
		protected Dictionary<string, D> DataDict;

		public BaseCollectionSystem() {
			DataList = new List<D>();
			DataDict = new Dictionary<string, D>();
		}

		/// <summary>
		/// Lazily creates the shared map and this type's instance on first call, so a collection
		/// always exists, though it may be empty.
		/// </summary>
		public static T GetInstance() {
			if(Instances == null) {
				Instances = new Dictionary<System.Type, BaseSystem>();
			}

			Type myClassType = typeof(T);
			if(!Instances.ContainsKey(myClassType)) {
				Instances[myClassType] = new T();
			}

			return Instances[myClassType] as T;
		}

		/// <summary>
		/// Replaces the list outright and rebuilds the dictionary from it; a repeated DataID makes
		/// Dictionary.Add throw.
		/// </summary>
		public virtual void SyncListWithJson(JToken jsondata) {
			DataList = jsondata.ToObject<List<D>>();

			DataDict.Clear();
			foreach(D data in DataList) {
				DataDict.Add(data.DataID, data);
			}
		}

		public virtual void AddDataList<G>(IEnumerable<G> baseData) where G:D {
			foreach(G data in baseData) {
				DataList.Add(data);
				// A DataID already present throws here, after the record has already been appended
				// to DataList.
				DataDict.Add(data.DataID, data);
			}
		}

		public D GetData(string id) {
			// A missing id throws KeyNotFoundException; call HaveData first when the id may be
			// absent.
			return DataDict[id];
		}

		public bool HaveData(string id) {
			return DataDict.ContainsKey(id);
		}

		public IEnumerator<D> GetEnumerator() {
			return DataList.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
