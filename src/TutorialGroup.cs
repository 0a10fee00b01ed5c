/*
 * Runs a list of tutorial steps one at a time. Each step calls TutorialSequence when it is done,
 * which shows only the next step. After the last step, the group fires its own callback and
 * destroys its GameObject. SkipSequence moves the step pointer forward by a given amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class TutorialGroup : MonoBehaviour
    {
        public List<BaseTutorialSequence> TutorialList;
        private Action _callback;

        private int _seqNo;
        /// <summary>
        /// Hides every step and registers TutorialSequence as each step's callback. No step is
        /// shown until TutorialSequence is first called.
        /// </summary>
        private void Awake()
        {
            for (int i=0; i<TutorialList.Count; i++)
            {
                TutorialList[i].gameObject.SetActive(false);
                TutorialList[i].SetCallback(TutorialSequence);
            }
        }

        public void SetCallback(Action callback)
        {
            _callback = callback;
        }

        /// <summary>
        /// Adds to the index with no bound check, so skipping past the end makes the next
        /// TutorialSequence call finish the group.
        /// </summary>
        public void SkipSequence(int skipped)
        {
            _seqNo += skipped;
        }

        /// <summary>
        /// For example, with three steps, calls 1 to 3 show steps 0, 1 and 2 in turn, and the
        /// fourth call runs the callback and destroys the group.
        /// </summary>
        public void TutorialSequence()
        {
            if (_seqNo < TutorialList.Count)
            {
                for (int i=0; i < TutorialList.Count; i++)
                {
                    TutorialList[i].gameObject.SetActive(false);
                }
                TutorialList[_seqNo].gameObject.SetActive(true);
                _seqNo++;
            }
            else
            {
                UtilGeneral.ExecuteCallback(ref _callback);
                Destroy(gameObject);
            }
        }
    }
}
