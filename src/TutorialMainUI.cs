/*
 * Holds the one tutorial overlay shown at a time, reached through a static instance set in Awake.
 * Each call builds a prefab path from a group code, destroys the current group, and loads the new
 * one either under the container or as a popup. It then hands over the completion callback and
 * starts the group's sequence.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TutorialMainUI : MonoBehaviour
    {
        public GameObject TutorialGroupContainer;
        public Camera TutorialCamera;
        public TutorialGroup TutorialGroup { get; private set; }

        private BaseScreen _screen;
        private EventDelegate.Callback[] _chainTutorialEvent;
        private int _chainTutorial;
        /// <summary>
        /// Awake overwrites it, so the last awakened instance wins; GetInstance returns null before
        /// any Awake.
        /// </summary>
        private static TutorialMainUI _instance;
        private EventDelegate.Callback _onFinished;

        public static TutorialMainUI GetInstance()
        {
            return _instance;
        }

        void Awake()
        {
            _instance = this;
        }

        public void AddTutorialGroup(string code, System.Action actionCallback)
        {
            // For code "12b" this gives "Prefab UI/Tutorial/new Tutorial/Tutorial Group 12b".
            string path = string.Format("Prefab UI/Tutorial/new Tutorial/Tutorial Group {0}", code);

            // Only one group may exist; the previous one is destroyed first.
            DestroyTutorialGroup();

            // Groups "8" and "17b" set the tutorial camera depth to 96; every other code sets it
            // to 8.
            if(code.Equals("8") || code.Equals("17b"))
            {
                TutorialCamera.depth = 100 - 4;
            }
            else
            {
                TutorialCamera.depth = 8;
            }

            // Code "10" opens through the current base screen's popup system, and the
            // TutorialGroup component is taken from the popup's object.
            if (code.Equals("10"))
            {
                var instance = BaseScreen.GetBaseInstance();
                var popup = instance.ShowPopup<BasePopup>(path);
                TutorialGroup = popup.gameObject.GetComponent<TutorialGroup>();
            }
            else
            {
                TutorialGroup = UtilGeneral.InstantiateObject<TutorialGroup>(path, TutorialGroupContainer.transform);
            }

            // The callback is set before the sequence starts, so a group that completes at once
            // still has it.
            TutorialGroup.SetCallback(actionCallback);
            TutorialGroup.TutorialSequence();
        }

        public void DestroyTutorialGroup()
        {
            if (TutorialGroup != null)
            {
                Destroy(TutorialGroup.gameObject);
            }
        }

        public void SetCustomText(int seq, string text)
        {
            // seq indexes the current group's TutorialList, so this only works after a group has
            // been created.
            TutorialGroup.TutorialList[seq].SetLabel(text);
        }

        /// <summary>
        /// Always instantiates under the container, never as a popup, and leaves the camera depth
        /// as it was; the skip is applied before the sequence starts.
        /// </summary>
        public void AddSkipTutorialGroup(string code, int skip, System.Action actionCallback)
        {
            string path = string.Format("Prefab UI/Tutorial/new Tutorial/Tutorial Group {0}", code);

            DestroyTutorialGroup();

            TutorialGroup =
                UtilGeneral.InstantiateObject<TutorialGroup>(path, TutorialGroupContainer.transform);

            TutorialGroup.SetCallback(actionCallback);
            TutorialGroup.SkipSequence(skip);
            TutorialGroup.TutorialSequence();
        }
    }
}
