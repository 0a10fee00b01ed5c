/*
 * Wraps a weapon display with an equip button whose callback can be set, shown or hidden, or fired
 * directly.
 */
using UnityEngine;

namespace TELVILIO
{
  public class TacticWeaponSelectItem : MonoBehaviour
  {
    public DisplayWeapon Display;
    public ButtonTELVILIO ButtonEquip;

    //---------------------
    // Public
    //---------------------
    public void SetActionEquip(EventDelegate.Callback action)
    {
      EventDelegate.Set(ButtonEquip.OnFinished, action);
    }

    public void ShowEquip(bool show)
    {
      ButtonEquip.gameObject.SetActive(show);
    }

    public void ButtonEquipOnClick()
    {
      // Runs the same callbacks as a button press, without waiting for the button itself.
      EventDelegate.Execute(ButtonEquip.OnFinished);
    }
  }
}
