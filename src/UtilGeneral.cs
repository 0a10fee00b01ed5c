/*
 * Static helpers shared across the game: weighted and uniform random picks, linear scans over
 * sequences, NGUI scroll and camera sorting, GameObject parenting and prefab instantiation, and
 * tallies of card data. The frame, time and polling delays are coroutines started on the object
 * returned by BaseScreen.GetBaseInstance(), so that instance must exist when they are called, and
 * StopDelayedExecution only stops a Coroutine handle they returned. The ExecuteCallback overloads
 * clear the caller's delegate reference before invoking it, and RunUntil uses one of them to
 * report its outcome. Two static fields are built lazily on first use and then reused: the camera
 * comparer and the player colour table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Net;

namespace TELVILIO
{
    public static class UtilGeneral
    {
        #region [Static] Function
        //當前在itemList(上下限0..Weight*number-1)的random值,代表要使用中的item
        public static T GetRandomWeightItem<T>(this IEnumerable<T> itemList,Func<int,int,int> randFunc) where T : WeightItem
        {
            // The first pass sums the weights to set the draw range; the second walks the running
            // totals and returns the first item whose total passes the draw. Example: weights 2, 3
            // and 5 give total 10 and a draw from randFunc(0, 9); the running totals are 2, 5 and
            // 10, so a draw of 4 picks the second item. The sequence is enumerated twice and must
            // yield the same items both times; null comes back if no running total exceeds the
            // draw.
            int total = 0;
            foreach (var item in itemList)
            {
                total += item.Weight;
            }
            var randValue = randFunc(0, total - 1);
            total = 0;
            foreach (var item in itemList)
            {
                total += item.Weight;
                if (total > randValue)
                {
                    return item;
                }
            }
            return null;
        }

        public static void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        public static void ScrollFocusInstant(UIScrollView scrollView, Vector3 focusPosition)
        {
            // The view is first reset to its start, then shifted by the negated focus position so
            // that point comes to the origin, and finally clamped so the content stays inside the
            // panel bounds.
            scrollView.ResetPosition();
            scrollView.MoveRelative(-focusPosition);
            scrollView.RestrictWithinBounds(true);
        }

        public static Coroutine RunWithOneFrameDelay(EventDelegate.Callback method)
        {
            // Unity stops coroutines hosted on that instance when its GameObject is destroyed or
            // deactivated, so a pending callback would then never run.
            return BaseScreen.GetBaseInstance().StartCoroutine(
                RunFrameDelayEnumerator(1, method));
        }

        public static Coroutine RunWithFrameDelay(int frameSkip, EventDelegate.Callback method)
        {
            return BaseScreen.GetBaseInstance().StartCoroutine(
                RunFrameDelayEnumerator(frameSkip, method));
        }

        private static IEnumerator RunFrameDelayEnumerator(int frameSkip, EventDelegate.Callback method)
        {
            // Each yield null waits one frame. StartCoroutine runs the enumerator up to its first
            // yield at once, so a frameSkip of zero or less calls method before StartCoroutine
            // returns.
            for (int i = 0; i < frameSkip; i++)
            {
                yield return null;
            }
            method();
        }

        public static Coroutine RunWithSecondDelay(float second, EventDelegate.Callback method)
        {
            return BaseScreen.GetBaseInstance().StartCoroutine(
                RunSecondDelayEnumerator(second, method));
        }

        private static IEnumerator RunSecondDelayEnumerator(float second, EventDelegate.Callback method)
        {
            // WaitForSeconds counts scaled game time, so Time.timeScale stretches or freezes the
            // delay.
            yield return new WaitForSeconds(second);
            method();
        }

        public static Coroutine RunUntil(Action actionToRun, Func<bool> isFinished,
            Action<bool /*isSuccess*/> onFinished, float timeBetweenRun, float timeout)
        {
            return BaseScreen.GetBaseInstance().StartCoroutine(RunUntilEnumerator(
                        actionToRun, isFinished, onFinished, timeBetweenRun, timeout));
        }

        // NOTE: this waits timeBetweenRun before each check,
        // and it doesn't call the actionToRun if currentTime exceeds or equals timeout
        private static IEnumerator RunUntilEnumerator (Action actionToRun, Func<bool> isFinished, 
            Action<bool> onFinished, float timeBetweenRun, float timeout)
        {
            // currentTime adds up the nominal intervals rather than measured time. Example:
            // timeBetweenRun 1 and timeout 3 check isFinished at 1, 2 and 3 but run actionToRun
            // only at 1 and 2, then report false unless the third check succeeded. actionToRun
            // never runs before the first wait, and a timeout of zero or less reports false with
            // no check at all.
            var currentTime = 0f;
            var isSuccess = false; // false == is timed out
            while (currentTime < timeout)
            {
                yield return new WaitForSeconds(timeBetweenRun);
                currentTime += timeBetweenRun;

                isSuccess = isFinished();
                if (isSuccess)
                {
                    break;
                }
                if (currentTime < timeout)
                {
                    actionToRun();
                }
            }
            // onFinished is a local copy of the argument, so clearing it through ref touches only
            // this coroutine; a null callback is skipped.
            ExecuteCallback(ref onFinished, isSuccess);
        }

        public static void StopDelayedExecution(Coroutine routine)
        {
            // Unity stops a coroutine only through the MonoBehaviour that started it, which is why
            // this goes through the same instance the Run helpers use.
            BaseScreen.GetBaseInstance().StopCoroutine(routine);
        }

        /// <summary>
        /// Check to see if any item in the list satisfies the conditions.
        /// </summary>
        /// <param name="list">List.</param>
        /// <param name="isCorrectItem">Is correct item.</param>
        public static bool Contains<T>(IEnumerable<T> list, Func< T,bool > isCorrectItem)
        {
            foreach (var item in list)
            {
                if (isCorrectItem(item))
                {
                    return true;
                }
            }
            return false;
        }

        public static int GetIndex<T>(IEnumerable<T> list, Func<T, bool> isCorrectItem)
        {
            // index follows enumeration order, and -1 means no item matched.
            var index = 0;
            foreach (var item in list)
            {
                if (isCorrectItem(item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public static T GetMax<T>(IEnumerable<T> contentList, Func<T, float> getValue)
        {
            // Seeding with float.MinValue and using a strict comparison keeps the first of equal
            // maxima; an empty sequence, or one whose values are all NaN, gives default(T).
            var max = float.MinValue;
            T res = default(T);
            foreach (var item in contentList)
            {
                var currentValue = getValue(item);
                if (currentValue > max)
                {
                    max = currentValue;
                    res = item;
                }
            }
            return res;
        }

        public static T GetMin<T>(IEnumerable<T> contentList, Func<T, float> getValue)
        {
            // Mirrors GetMax: ties keep the first item, and an empty sequence gives default(T).
            var min = float.MaxValue;
            T res = default (T);
            foreach (var item in contentList)
            {
                var currentValue = getValue(item);
                if (currentValue < min)
                {
                    min = currentValue;
                    res = item;
                }
            }
            return res;
        }

        public static void Shuffle<T>(List<T> a, Func<int, int, int> randNext)
        {
            var count = a.Count;
            // Shuffles in place: each slot i is swapped with a slot drawn by randNext(i, count),
            // so slots already filled are not drawn again. The last slot is left out because only
            // one candidate would remain.
            for (int i = 0; i < count - 1; i++)
            {
                var next = randNext(i, count);
                var temp = a[next];
                a[next] = a[i];
                a[i] = temp;
            }
        }

        public static void AddCounter<T>(T key, int value, Dictionary<T, int> dictionary)
        {
            // A missing key is inserted with value. Negative values are added as given, and
            // entries that reach zero are kept.
            if (dictionary.ContainsKey(key))
            {
                dictionary[key] += value;
            }
            else
            {
                dictionary.Add(key, value);
            }
        }

        public static void AddCounter<T>(T key, Dictionary<T, int> dictionary)
        {
            AddCounter(key, 1, dictionary);
        }

        public static T GetRandomContent<T> (List<T> contents, Func<int, int, int> randNext)
        {
            // A single-element list returns at once without calling randNext, so no random number
            // is consumed.
            if (contents.Count == 1)
            {
                return contents[0];
            }
            else
            {
                var index = randNext(0, contents.Count);
                return contents[index];
            }
        }

        private static BetterList<UICamera>.CompareFunc s_UICameraCompare;

        // Sorts the camera list by depth.
        public static void UICameraSort()
        {
            // Converting the method group makes a new delegate each time, so caching it keeps
            // repeated sorts from allocating.
            if (s_UICameraCompare == null) s_UICameraCompare = UICameraCompare;
            UICamera.list.Sort(s_UICameraCompare);
        }

        // Camera comparison function. Cameras are sorted by depth, descending order.
        private static int UICameraCompare(UICamera a, UICamera b)
        {
            // A higher depth sorts first: depths 5 and 1 compare as -1, so the depth-5 camera
            // comes before the depth-1 one.
            if (a.cachedCamera.depth < b.cachedCamera.depth) return 1;
            if (a.cachedCamera.depth > b.cachedCamera.depth) return -1;
            return 0;
        }

		public static void ExecuteCallback(ref EventDelegate.Callback callback)
        {
            if (callback != null)
            {
                // The caller's field is cleared before the call, so a callback that assigns a new
                // callback while it runs keeps that new one, and a re-entrant ExecuteCallback on
                // the same field does not fire it twice.
                var tempCallback = callback;
                callback = null;
                tempCallback ();
            }
        }

        public static void ExecuteCallback(ref Action callback)
        {
            if (callback != null)
            {
                var tempCallback = callback;
                callback = null;
                tempCallback ();
            }
        }

        public static void ExecuteCallback<T>(ref Action<T> callback, T param)
        {
            if (callback != null)
            {
                var tempCallback = callback;
                callback = null;
                tempCallback(param);
            }
        }

        public static void ExecuteCallback<T1, T2>(ref Action<T1, T2> callback, T1 param1, T2 param2)
        {
            if (callback != null)
            {
                var tempCallback = callback;
                callback = null;
                tempCallback(param1, param2);
            }
        }

        public static List<T> GetComponentRecursive<T>(Transform parent) where T : Behaviour
        {
            var res = new List<T>();
            // Depth-first collection: the parent's component comes before those of its children.
            // Enumerating a Transform also visits inactive children.
            var component = parent.GetComponent<T>();
            if (component != null)
            {
                res.Add(component);
            }
            
            foreach (Transform child in parent)
            {
                res.AddRange(GetComponentRecursive<T> (child));
            }

            return res;
        }

        public static void ExecuteCallback(ref EventDelegate.Callback[] callback)
        {
            if (callback != null)
            {
                // The whole array reference is cleared first, and null entries in it are skipped.
                var tempCallback = callback;
                callback = null;
                foreach (var cb in tempCallback)
                {
                    if (cb != null)
                    {
                        cb();
                    }
                }
            }
        }

        public static T GetCheckedValue<T> (T value, T defaultValue)
        {
            // With an unconstrained T a value type never equals null, so value comes back
            // unchanged. String arguments bind to the overload below, which also treats an empty
            // string as missing.
            if (value != null)
            {
                return value;
            }
            else
            {
                return defaultValue;
            }
        }

        public static string GetCheckedValue(string value, string defaultValue)
        {
            if (!String.IsNullOrEmpty(value))
            {
                return value;
            }
            else
            {
                return defaultValue;
            }
        }

        public static GameObject GetPrefabReference(string prefabName)
        {
            // The name is a path under a Resources folder; a missing asset, or one that is not a
            // GameObject, gives null.
            return (Resources.Load(prefabName) as GameObject);
        }

        public static T GetPrefabReference<T> (string prefabName) where T : MonoBehaviour
        {
            return GetPrefabReference(prefabName).GetComponent <T>();
        }

        public static T GetPrefabAsset<T> (string prefabName) where T : UnityEngine.Object
        {
            return Resources.Load<T>(prefabName);
        }

        public static void SetParent(this GameObject gameObject, Transform parent)
        {
            SetParent(gameObject, parent, Vector3.zero);
        }

        // Mainly used as a wrapper for Transform.parent
        // Also sets local rotation to identity, and sets local scale to one
        // set layer to -1 to not allow the method to set layer
        public static void SetParent(this GameObject gameObject, Transform parent, int layer)
        {
            SetParent(gameObject, parent, Vector3.zero, layer);
        }

        public static void SetParent(GameObject gameObject, Transform parent, Vector3 position)
        {
            // -1 marks "keep the current layer"; with a parent the object takes on the parent's
            // layer.
            int layer = -1;
            if (parent != null)
            {
                layer = parent.gameObject.layer;
            }
            SetParent(gameObject, parent, position, layer);
        }

        public static void SetParent(GameObject gameObject, Transform parent,
            Vector3 position, int layer)
        {
            // Only the root's layer is compared, so descendants on other layers are left as they
            // are when the root already matches.
            if (layer != -1 && layer != gameObject.layer)
            {
                SetLayer(gameObject.transform, layer);
            }

            // The local values set after reparenting replace whatever the transform kept, so the
            // object ends at position, with no rotation and unit scale relative to parent.
            gameObject.transform.parent = parent;
            gameObject.transform.localPosition = position;
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.transform.localScale = Vector3.one;
        }

        public static void SetLayer(Transform obj, int layer)
        {
            obj.gameObject.layer = layer;
            foreach (Transform child in obj)
            {
                SetLayer(child, layer);
            }
        }

        public static void SetFavoriteWeapon(TacticWeaponIconDisplay[] weaponIcons, BasePlayerData player)
        {
            int i = 0;
            // Favourite weapons fill the icons in order, and the remaining slots up to Index.MAX
            // are reset. weaponIcons needs at least as many entries as the larger of
            // FavoriteWeapon.Count and Index.MAX.
            for (; i < player.FavoriteWeapon.Count; ++i)
            {
                weaponIcons [i].ChangeDisplay(player.FavoriteWeapon [i]);
            }
            for (; i < (int)TacticWeaponIconDisplay.Index.MAX; ++i)
            {
                weaponIcons [i].ResetToDefault();
            }
        }

        public static string GetGUID()
        {
            // The "N" format gives 32 hex digits with no hyphens or braces.
            return System.Guid.NewGuid().ToString("N");
        }

        public static string GetPlatformString()
        {
            // Returns the name of the RuntimePlatform.Android member; the running platform is not
            // read.
            return RuntimePlatform.Android.ToString();
        }

        #region InstantiateObject
        public static GameObject InstantiateObject(GameObject prefabObject,
            Transform parent, Vector3 position)
        {
            // Every GameObject and path overload ends up here, so each new object takes the
            // parent's layer, the given local position, no rotation and unit scale.
            var obj = GameObject.Instantiate(prefabObject);
            SetParent(obj, parent, position);
            return obj;
        }

        public static GameObject InstantiateObject(GameObject prefabObject, Transform parent)
        {
            return InstantiateObject(prefabObject, parent, Vector3.zero);
        }

        public static GameObject InstantiateObject(GameObject prefabObject)
        {
            return InstantiateObject(prefabObject, null, Vector3.zero);
        }

        public static GameObject InstantiateObject(string prefabName,
            Transform parent, Vector3 position)
        {
            // A path with no matching GameObject gives null rather than an exception.
            var prefabObject = Resources.Load<GameObject>(prefabName);
            if (prefabObject == null)
            {
                return null;
            }
            else
            {
                return InstantiateObject(prefabObject, parent, position);
            }
        }

        public static GameObject InstantiateObject(string prefabName,
            Transform parent)
        {
            return InstantiateObject(prefabName, parent, Vector3.zero);
        }

        public static GameObject InstantiateObject(string prefabName)
        {
            return InstantiateObject(prefabName, null, Vector3.zero);
        }

        public static T InstantiateObject<T>(string prefabPath) where T : Component
        {
            return InstantiateObject(prefabPath).GetComponent <T>();
        }

        public static T InstantiateObject<T>(string prefabPath,
            Transform parent) where T : Component
        {
            return InstantiateObject(prefabPath, parent).GetComponent <T>();
        }

        public static T InstantiateObject<T>(GameObject prefabObject,
            Transform parent) where T : Component
        {
            return InstantiateObject(prefabObject, parent).GetComponent <T>();
        }
        #endregion

        #region string
        public static string DisplayCurrency(this int number)
        {
            // "n0" adds the current culture's group separators and drops decimals, so 1234567
            // becomes "1,234,567" under an English culture.
            return String.Format("{0:n0}", number);
        }
        #endregion

        static Dictionary<string, int> s_playerColorIndex;
        public static int GetPlayerColorIndex (string playerType)
        {
            if (playerType != null)
            {
                // The table is built on the first call that has a non-null type and is reused
                // after that; null or unknown types return 0.
                if ( s_playerColorIndex == null)
                {
                    s_playerColorIndex = new Dictionary<string, int>();
                    s_playerColorIndex.Add("P101", 0); //Origin
                    s_playerColorIndex.Add("P102", 0); //Evade
                    s_playerColorIndex.Add("P103", 0); //Defense
                    s_playerColorIndex.Add("P201", 1); //DragonsFury
                    s_playerColorIndex.Add("P202", 1); //DragonsRevenge
                    s_playerColorIndex.Add("P203", 1); //JumpSpecialist
                    s_playerColorIndex.Add("P301", 2); //ShuffleMaster
                    s_playerColorIndex.Add("P302", 2); //SnowShoeMan
                    s_playerColorIndex.Add("P303", 2); //HitHunter
                    s_playerColorIndex.Add("P401", 3); //MainAttacker
                    s_playerColorIndex.Add("P402", 3); //ArmorCatcher
                    s_playerColorIndex.Add("P403", 3); //KnockOutNinja
                    s_playerColorIndex.Add("P501", 4); //LightningExpert
                    s_playerColorIndex.Add("P502", 4); //GreenRage
                    s_playerColorIndex.Add("P503", 4); //PurpleTrap
                    s_playerColorIndex.Add("P601", 5); //DragonBoosty
                
                }

                int index;
                if (s_playerColorIndex.TryGetValue(playerType, out index))
                {
                    // The table value goes through this switch: 6 maps to 0, values equal to the
                    // enum casts map to 1 through 6, and any other value falls through to the
                    // final return 0.
                    switch (index)
                    {
                        case 6: return 0;
                        case (int)PartyActivatedAttribute.PartyAttribute.Origin: return 1; //Yellow
                        case (int)PartyActivatedAttribute.PartyAttribute.Evade: return 2; //White
                        case (int)PartyActivatedAttribute.PartyAttribute.Defence: return 3; //Green
                        case (int)PartyActivatedAttribute.PartyAttribute.Speed: return 4; //Blue
                        case (int)PartyActivatedAttribute.PartyAttribute.Technique: return 5; //Red
                        case (int)PartyActivatedAttribute.PartyAttribute.Power: return 6; //Purple
                    }
                }
            }

            //Else, return the default == none
            return 0;
        }

        #region Function

        /// <summary>
        /// Increase the value when given list's element already exist in the dictionary.
        /// </summary>
        /// <param name="dict">Dict.</param>
        /// <param name="list">List.</param>
        public static void IncreaseValueWhenContains<T>(ref Dictionary<T, int> dict, List<T> list)
        {
            // Each list element adds one, duplicates included: {a:1} with [a, b, a] becomes {a:3,
            // b:1}.
            foreach (var item in list)
            {
                if (dict.ContainsKey(item))
                {
                    dict[item] += 1;
                }
                else
                {
                    dict.Add(item, 1);
                }
            }
        }

		#endregion

        public static void DestroyInstance()
        {
            // SystemPersistence is destroyed before BaseSystem.
            SystemPersistence.Destroy();
            BaseSystem.Destroy();
        }
                
        public static bool TryParseEndPoint(string host, int port, out IPEndPoint endPoint)
        {
            IPAddress address = null;
            // Text that is not an IP address is resolved through DNS, which blocks the caller; a
            // host that cannot be found gives false.
            if (!IPAddress.TryParse(host, out address))
            {
                try
                {
                    // The first address of the host entry is used, whatever its address family.
                    var addresses = Dns.GetHostEntry(host).AddressList;
                    address = addresses.Length > 0 ? addresses[0] : null;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    // Only SocketException is caught; argument errors from GetHostEntry, such as a
                    // null host, reach the caller.
                    address = null;
                }
            }

            if (address != null)
            {
                // The IPEndPoint constructor throws ArgumentOutOfRangeException for a port outside
                // 0 to 65535.
                endPoint = new IPEndPoint(address, port);
                return true;
            }
            else
            {
                endPoint = null;
                return false;
            }
        }
        
        public static void ProcessCardData (IEnumerable< BaseUserCards> cardList,
                                           out PlayerAttribute totalAttribute,
                                           out GameCardsData.CardTacticValue totalValue,
                                           out int totalRouteAB, out int totalArmor,
                                           out HashSet<string> totalBoost)
        {
			// Used for calculating total value in tactic board.
			// Since we are recalculating from all the tactic card in the tactic board
			// in ProcessCardEffectAttrBoost().
			// We want to reset the total values here since we also need to sum
			// the total card attribute.

			totalAttribute = new PlayerAttribute();
			totalValue = new GameCardsData.CardTacticValue();
			totalRouteAB = 0;
			totalArmor = 0;
			totalBoost = new HashSet<string> ();
			
			// Card totals are combined with the + operators of the attribute and tactic-value
			// types; an empty list leaves the fresh instances and zeros from above.
			foreach (var cdata in cardList)
			{
				totalAttribute += cdata.TotalAttribute;
				totalValue += cdata.CardData.TacticValue;
				totalRouteAB += cdata.CardData.RouteAB;
				totalArmor += cdata.TotalAmor;
				
				// setup all attribute which need to do boost operation
				foreach (var effect in cdata.Effects)
				{
					// The type match is ordinal and case-sensitive, and the set keeps each boosted
					// attribute once, however many cards boost it.
					if (effect.Type.Equals ("Boost"))
					{
						totalBoost.Add (effect.Attr);
					}
				}
			}
        }
        
        #endregion
    }
}
