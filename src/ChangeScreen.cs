/*
 * Switches to the screen set in TargetScreen when Go is called, through UtilScreen.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class ChangeScreen : MonoBehaviour
    {
        public EnumScreen TargetScreen;

        public void Go()
        {
            UtilScreen.ChangeScreen(this.TargetScreen);
        }
    }
}
