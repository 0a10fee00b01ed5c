namespace TELVILIO
{
    public class ConstCameraAngleIndex
    {
        /// <summary>
        /// PellanoCamera's angle index while every wall is shown, as in the menu view.
        /// </summary>
        public const int MENU = -1;
    }
}
