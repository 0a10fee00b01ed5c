/*
 * Draws a cup progress bar in which separators split the bar into one segment per match, checklist
 * icons mark played matches and a final icon marks the last match. Awake, Show or Hide runs
 * Initialize once, whichever comes first, and caches each separator's GameObject. UpdateView
 * relies on that cache. Each UpdateView call rebuilds the whole view from its arguments, so it can
 * be called again with new values.
 */
using System;
using UnityEngine;

namespace TELVILIO
{
    public class BarCupProgress : MonoBehaviour
    {
        #region Inspector
        [Header("Bar")]
        [SerializeField]
        UISprite _barBackground;
        [SerializeField]
        UISprite _barProgress;

        [Header("Icon")]
        [SerializeField]
        UISprite _iconBackground;
        [SerializeField]
        UISprite _iconCup;

        [Header("Separator")]
        [SerializeField]
        Transform[] _separators;
        /// <summary>
        /// Parallel to _separators: entry i is the GameObject of _separators[i], filled by
        /// Initialize.
        /// </summary>
        GameObject[] _separatorsObjects;

        [Header("Checklist")]
        [SerializeField]
        ChecklistCupProgress[] _checklists;

        [SerializeField]
        ChecklistCupProgress _checklistFinal;
        #endregion

        /// <summary>
        /// Lets Awake and Show/Hide each call Initialize without rebuilding the cache; Show or Hide
        /// can run on an inactive object before Unity has called Awake.
        /// </summary>
        bool _initialized = false;
        GameObject _rootObject;

        /// <summary>
        /// Local width of the bar; separator x positions are spread across it, centred on zero.
        /// </summary>
        [SerializeField]
        float _barLength = 240f;

        void Awake()
        {
            if (!_initialized)
                Initialize();
        }

        void Initialize()
        {
            _initialized = true;
            _rootObject = gameObject;

            //Separators
            _separatorsObjects = new GameObject[_separators.Length];
            for (int i = 0; i < _separators.Length; i++)
            {
                _separatorsObjects[i] = _separators[i].gameObject;
            }
        }

        #region Show / Hide
        public void Show()
        {
            if (!_initialized)
                Initialize();
            _rootObject.SetActive(true);
        }

        public void Hide()
        {
            if (!_initialized)
                Initialize();
            _rootObject.SetActive(false);
        }
        #endregion

        #region View
        public void UpdateView(int totalMatch, int currentMatch, bool isLost)
        {
            //Separators
            int totalSeparators = totalMatch - 1;
            // totalMatch matches need totalMatch - 1 separators, and any extra ones are hidden.
            // With totalMatch 4 and length 240, separators 0 to 2 land at x = -60, 0 and 60.
            for (int i = 0; i < _separators.Length; i++)
            {
                if (i < totalSeparators)
                {
                    _separatorsObjects[i].SetActive(true);
                    float xPos = (((float)i + 1) / (float)totalMatch) * _barLength - (_barLength / 2.0f);
                    Vector3 newLocalPos = _separators[i].localPosition;
                    newLocalPos.x = xPos;
                    _separators[i].localPosition = newLocalPos;
                }
                else
                {
                    _separatorsObjects[i].SetActive(false);
                }
            }

            //Checklists
            DisableChecklists();
            // All icons are reset first, so the final icon stays hidden unless it is needed.
            // Example: currentMatch 3 of 4 gives checklistCount 2, so checklists 0 and 1 show as
            // won and checklist 2 shows the current result.
            int checklistCount = currentMatch - 1;
            for (int i = 0; i < _checklists.Length; i++)
            {
                if (i <= checklistCount)
                {
                    if (i < checklistCount)
                    {
                        _checklists[i].SetViewActive(true);
                        _checklists[i].SetupView(true);
                    }
                    else if (i == checklistCount)
                    {
                        // The current match is the last one, so its result goes on the final icon
                        // instead of a checklist.
                        if (i == totalMatch - 1) //Final Icon
                        {
                            _checklistFinal.SetViewActive(true);
                            _checklistFinal.SetupView(!isLost);
                        }
                        else //Checklist Icon
                        {
                            _checklists[i].SetViewActive(true);
                            _checklists[i].SetupView(!isLost);
                        }
                    }
                }
                else
                {
                    _checklists[i].SetViewActive(false);
                }

            }
            // Also covers a _checklists array shorter than totalMatch, where the loop never
            // reaches index totalMatch - 1.
            if (currentMatch == totalMatch)
            {
                _checklistFinal.SetViewActive(true);
                _checklistFinal.SetupView(!isLost);
            }

            // Progress Color
            _barProgress.fillAmount = (currentMatch / (float)totalMatch);
            SetProgressColor(isLost);
        }

        private void DisableChecklists()
        {
            _checklistFinal.SetViewActive(false);
            for (int i = 0; i < _checklists.Length; i++)
            {
                _checklists[i].SetViewActive(false);
            }
        }

        /// <summary>
        /// The cup icon and the bar colours use the won look unless isLost is true.
        /// </summary>
        private void SetProgressColor(bool isLost)
        {
            UtilImage.SetCupProgressIcon(_iconCup, !isLost);
            UtilColor.SetCupProgressColor(_iconBackground, _barBackground, _barProgress, !isLost);
        }
        #endregion
        
    }
}
