/*
 * Lets each popup subclass show its prefab through the base screen and get it back typed as that
 * subclass.
 */
namespace TELVILIO
{
public class SimpleExtendPopup<T> : SimplePopup where T : SimpleExtendPopup<T> 
{
    protected static T ScreenShowPopup (string prefabPath)
    {
        return BaseScreen.GetBaseInstance().ShowPopup<T>(prefabPath);
    }
}
}
