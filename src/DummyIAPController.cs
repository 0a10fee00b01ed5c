/*
 * Talks to a store backend over HTTP by posting JSON requests as a form field and turning JSON
 * replies into a product list or a purchase result. A lazily created single instance holds the
 * shared state: the product list, the last transaction and the pending callbacks. Both public
 * entry points build a request object, serialize it and start the same StartConnection coroutine
 * through MainLoader. The private completion handler for each request then parses the reply,
 * stores it and calls the caller's callback.
 */
namespace TELVILIO
{
	using System.Collections;
	using System.Collections.Generic;
	using Newtonsoft.Json;
	using UnityEngine;

	public class DummyIAPController
	{
		/// <summary>
		/// Created on the first GetInstance call and reused afterwards, so every caller shares one
		/// product list and one set of callbacks.
		/// </summary>
		private static DummyIAPController _instance;
		private EventDelegate.Callback _initCallback;
		private System.Action<DummyTrxResultData> _onPurchaseCallback;
		/// <summary>
		/// Each new request overwrites this field, so it only refers to the most recently started
		/// request.
		/// </summary>
		private IEnumerator _connectionRoutine;

		private DummyIAPController()
		{
			this.IsLoaded = false;
			this.ProductList = new List<DummyIAPProductData>();
		}

		public static DummyIAPController GetInstance()
		{
			if (_instance == null)
			{
				_instance = new DummyIAPController();
			}
			return _instance;
		}

		public List<DummyIAPProductData> ProductList { get; private set; }

		public DummyTrxResultData LastTrxData { get; private set; }

		public bool IsLoaded { get; private set; }

		/// <summary>
		/// With a URL, the callback is kept and only runs after a successful reply has been parsed.
		/// Without one, it runs at once and the product list stays empty.
		/// </summary>
		public void InitStore(EventDelegate.Callback _onInitComplete)
		{
			string webUrl = string.Empty;
			if (!string.IsNullOrEmpty(webUrl))
			{
				this._initCallback = _onInitComplete;
				DummyIAPController.DummyIAPRequestData requestData = new DummyIAPController.DummyIAPRequestData();
				requestData.action = "price_list";
				string data = Newtonsoft.Json.JsonConvert.SerializeObject(requestData);
				this._connectionRoutine = StartConnection(webUrl, data, OnInitStoreCompleted);
				MainLoader.StartSystemCoroutine(this._connectionRoutine);
			}
			else
			{
				_onInitComplete();
			}
		}

		public void CreateTransaction(string SkuID, System.Action<DummyTrxResultData> onProductPurchase)
		{
			// A second purchase started before the first reply arrives replaces this callback, so
			// both replies go to the newer one.
			this._onPurchaseCallback = onProductPurchase;
			DummyIAPBuyReqData requestData = new DummyIAPBuyReqData(SkuID);
			string data = Newtonsoft.Json.JsonConvert.SerializeObject(requestData);

			string webUrl = string.Empty;
			this._connectionRoutine = StartConnection(webUrl, data, onPurchaseCompleted);
			MainLoader.StartSystemCoroutine(this._connectionRoutine);
		}

		/// <summary>
		/// If the request fails, only a warning is logged and the callback is never called, so
		/// callers waiting on init or purchase get no reply.
		/// </summary>
		public IEnumerator StartConnection(string url, string data, System.Action<string> callback)
		{
			WWWForm form = new WWWForm();
			form.AddField("request_data", data);
			using (WWW connection = new WWW(url, form))
			{
				yield return connection;

				if (string.IsNullOrEmpty(connection.error))
				{
					callback(connection.text);
				}
				else
				{
					Debug.LogWarning("Error connection to " + url + " : " + connection.error);
				}
			}
		}

		private void OnInitStoreCompleted(string textdata)
		{
			this.IsLoaded = true;
			this.ProductList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<DummyIAPProductData>>(textdata);

			if (this._initCallback != null)
			{
				this._initCallback();
				// The callback is cleared so it fires at most once per InitStore call.
				this._initCallback = null;
			}
		}

		private void onPurchaseCompleted(string textdata)
		{
			this.IsLoaded = true;
			DummyIAPController.DummyTrxResultData dataResult = Newtonsoft.Json.JsonConvert.DeserializeObject<DummyIAPController.DummyTrxResultData>(textdata);
			this.LastTrxData = dataResult;
			// The reply must contain purchase_data, because its Receipt is overwritten with the
			// full raw reply text before the caller sees it.
			this.LastTrxData.purchase_data.Receipt = textdata;
			if(this._onPurchaseCallback != null)
			{
				this._onPurchaseCallback(dataResult);
			}
		}

		/// <summary>
		/// Does a linear search and returns the first entry with an exactly matching ID, or null if
		/// none matches.
		/// </summary>
		public DummyIAPProductData GetProductDetails(string productID)
		{
			foreach(DummyIAPProductData data in this.ProductList)
			{
				if (data.ProductID == productID)
					return data;
			}

			return null;
		}

		public class DummyIAPRequestData
		{
			public string action;
		}

		public class DummyIAPProductData
		{
			public string ProductID;
			public string LocalizedPrice;
			public int Price;

			public DummyIAPProductData()
			{

			}

			/// <summary>
			/// Builds a free placeholder entry: a price of 0 and a display price of "Rp 0".
			/// </summary>
			public DummyIAPProductData(string productID)
			{
				this.Price = 0;
				this.ProductID = productID;
				this.LocalizedPrice = "Rp 0";
			}
		}

		public class DummyIAPTrxData
		{
			public string productID;
			public string TrxID;
			public string Currency;
			public int Price;
			public int PurchaseTime;
			public string PurchaseToken;
			public string Receipt;
		}

		public class DummyTrxResultData
		{
			public bool success;
			public DummyIAPTrxData purchase_data;
		}

		/// <summary>
		/// Serializes with action "request_trx" along with the product ID.
		/// </summary>
		public class DummyIAPBuyReqData : DummyIAPRequestData
		{
			public string ProductID;

			public DummyIAPBuyReqData(string productID)
			{
				this.action = "request_trx";
				this.ProductID = productID;
			}
		}
	}
}
