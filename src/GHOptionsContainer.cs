/*
 * Switches the home options area between its single button and the expanded panel, and wires a
 * button to open an external page through UtilGeneral.OpenURL. Awake uses EventDelegate.Set, which
 * replaces any earlier OnFinished handlers on that button with OpenFBPage.
 */
using UnityEngine;

namespace TELVILIO
{
    public class GHOptionsContainer : MonoBehaviour
    {
        [SerializeField] private GameObject OptionButton;
        [SerializeField] private GameObject OptionAdditional;
        [SerializeField] private ButtonTELVILIO _fbButton;

        private void Awake()
        {
            EventDelegate.Set(_fbButton.OnFinished, OpenFBPage);
        }

        public void OpenOptions()
        {
            OptionButton.SetActive(false);
            OptionAdditional.SetActive(true);
        }

        /// <summary>
        /// Reverses OpenOptions, so exactly one of the two objects is active after either call.
        /// </summary>
        public void CloseOption()
        {
            OptionButton.SetActive(true);
            OptionAdditional.SetActive(false);
        }

        private void OpenFBPage()//opening FB page
        {
            if(!OptionAdditional.activeInHierarchy)// if the options aren't open, open the FB page
                UtilGeneral.OpenURL("https://social-page.example/game-page/");
        }
    }
}
