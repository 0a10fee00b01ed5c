/*
 * Base class for analytics events. Subclass constructors fill analyticsDict with (event name,
 * parameters) entries and GaDict with key-to-value counters. Callers read both back through the
 * two getters, which return the live collections.
 */
using System.Collections.Generic;

namespace TELVILIO {
	public abstract class EventData {
		protected List<KeyValuePair<string, Dictionary<string, object>>> analyticsDict;
		protected Dictionary<string, float> GaDict;
		protected string ItemName;

		public EventData (string itemName) {
			analyticsDict = new List<KeyValuePair<string, Dictionary<string, object>>>();
			GaDict = new Dictionary<string, float>();
			ItemName = itemName;
		}

		public string EventKey { get; internal set; }

		public virtual ICollection<KeyValuePair<string, float>> GetGameAnalitycsData() {
			return GaDict;
		}

		public virtual List<KeyValuePair<string, Dictionary<string, object>>> GetUnityAnalyticsData() {
			return analyticsDict;
		}

	}
}
