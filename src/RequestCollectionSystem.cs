/*
 * Extends the collection base with on-demand loading. A lookup by id answers at once from DataDict
 * when the record is present; otherwise it remembers the id and callback and asks the subclass to
 * fetch the record. The subclass must add the fetched record and then call OnRequestGetData, which
 * reads it from DataDict and hands it to the stored callback.
 */
namespace TELVILIO
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using System;
    using Newtonsoft.Json.Linq;

    public abstract class RequestCollectionSystem<T, D> : BaseCollectionSystem<T, D>
        where T : BaseCollectionSystem<T, D>, new()
        where D : BaseDataSystem
    {
        #region Data
        /// <summary>
        /// Only one pending request is held, so a second GetData miss before the first completes
        /// overwrites both fields.
        /// </summary>
        private string _getDataID;
        private Action<D> _getDataCallback;
        #endregion

        #region Abstract Func
        protected abstract void RequestData(string id);
        #endregion

        #region Custom Func
        public void AddData(D newData)
        {
            // A duplicate id is ignored, which keeps the first record and keeps DataList and
            // DataDict in step.
            if (!DataDict.ContainsKey(newData.DataID))
            {
                DataList.Add(newData);
                DataDict.Add(newData.DataID, newData);
            }
        }

        public void AddData(IList<D> newDataList)
        {
            foreach (D data in newDataList)
            {
                AddData(data);
            }
        }

        public void GetData(string id, Action<D> callback)
        {
            // On a hit, the callback runs synchronously before GetData returns.
            if (DataDict.ContainsKey(id))
            {
                callback(DataDict[id]);
            }
            else
            {
                _getDataID = id;
                _getDataCallback = callback;

                RequestData(id);
            }
        }

        protected void OnRequestGetData()
        {
            // The record for the pending id must already be in DataDict, or this lookup throws
            // KeyNotFoundException.
            _getDataCallback(DataDict[_getDataID]);
        }
        #endregion
    }
}
