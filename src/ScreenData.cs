/*
 * Keeps a lazily created, shared history of screen IDs as a stack. Each transition either pushes a
 * new screen or unwinds back to one already visited, and the getters read the top two entries plus
 * the last source screen.
 */
using System.Collections.Generic;
using UnityEngine;
using TELVILIO;

namespace TELVILIO
{
	public class ScreenData
	{
        static ScreenData _instance;
        
        private List<int> _screenList;
        private int _screenBefore;

        public PopupTeamSetup.SetupTacticData PrevData;

        private ScreenData()
        {
            _screenList = new List<int>();
        }
        
        public static ScreenData GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ScreenData();
            }
            return _instance;

        }

        public void ScreenTransition(int before, int after)
        {
            // Revisiting a screen drops everything above it instead of adding a duplicate: for
            // [1,4,7] going to 4, index is 1, so one entry is removed, giving [1,4].
            if (_screenList.Contains(after) == true)
            {
                int index = _screenList.IndexOf(after);
                int first = index + 1;
                int count = _screenList.Count - first;
                _screenList.RemoveRange(index + 1, count);
            }
            else
            {
                _screenList.Add(after);
            }
            _screenBefore = before;

        }

        public int GetStackCurrent()
        {
            // An empty history falls back to 2, and so does GetStackPrevious when there are fewer
            // than two entries.
            if (_screenList.Count < 1)
            {
                return 2;
            }
            return _screenList[this._screenList.Count - 1];
        }
        public int GetStackPrevious()
        {
            if (_screenList.Count < 2)
            {
                return 2;
            }
            return this._screenList[this._screenList.Count - 2];
        }
        public int GetScreenBefore()
        {
            return _screenBefore;
        }
    }
}
