/*
 * Maps a weapon type code, or for explosives the explosive subtype, to an icon sprite name and
 * shows it. An optional background switches between the default and selected colours. When
 * SnapRuntime is set, the sprite name gets a "_snap" suffix and the sprite is resized to its
 * native pixel size. ResetToDefault hides the icon and restores the default background colour.
 */
using UnityEngine;

namespace TELVILIO
{
  public class TacticWeaponIconDisplay : MonoBehaviour
  {
    public const string ShotgunIcon = "icon_shotgun";
    public const string SniperIcon = "icon_sniper";
    public const string SMGIcon = "icon_smg";
    public const string RifleIcon = "icon_rifle";
    public const string HandgunIcon = "icon_handgun";
    public const string KnifeIcon = "icon_knife";
    public const string GrenadeIcon = "icon_grenade";
    /// <summary>
    /// HE grenades share the generic grenade sprite.
    /// </summary>
    public const string GrenadeHEIcon = "icon_grenade";
    public const string GrenadeFlashbangIcon = "icon_flashbang";

    /// <summary>
    /// For example, "icon_rifle" becomes "icon_rifle_snap".
    /// </summary>
    public const string SnapFormat = "{0}_snap";

    /// <summary>
    /// A player card shows up to four favourite weapons.
    /// </summary>
    public enum Index { First, Second, Third, Fourth, MAX }

    public UISprite Icon;
    public bool SnapRuntime;

    [Header("===Optional===")]
    public UISprite Background;
    public Color DefaultColor;
    public Color SelectedColor;

    [ContextMenu("Assign Self")]
    public void AssignSelf()
    {
      Icon = GetComponent<UISprite>();
    }

    public void ResetToDefault()
    {
      if (Background != null)
      {
        Background.color = DefaultColor;
      }

      Icon.enabled = false;
    }

    /// <summary>
    /// Always re-enables the icon, which ResetToDefault hides.
    /// </summary>
    void ChangeDisplay(string spriteName)
    {
      Icon.enabled = true;
      if (Background != null)
      {
        Background.color = SelectedColor;
      }

      if (SnapRuntime)
      {
        Icon.spriteName = string.Format(SnapFormat, spriteName);
        // Resizes the widget to the sprite's native size.
        Icon.MakePixelPerfect();
      }
      else
      {
        Icon.spriteName = spriteName;
      }
    }

    public void ChangeDisplay(int weaponType)
    {
      var spriteName = string.Empty;
      switch (weaponType)
      {
      case ConstWeapon.Rifle:
        spriteName = RifleIcon;
        break;

      case ConstWeapon.Sniper:
        spriteName = SniperIcon;
        break;

      case ConstWeapon.SMG:
        spriteName = SMGIcon;
        break;
    
      case ConstWeapon.Shotgun:
        spriteName = ShotgunIcon;
        break;

      case ConstWeapon.Pistol:
        spriteName = HandgunIcon;
        break;

      case ConstWeapon.Knife:
        spriteName = KnifeIcon;
        break;

      case ConstWeapon.Explosive:
        spriteName = GrenadeIcon;
        break;

      // An unrecognised code logs a warning and still reaches ChangeDisplay, with an empty sprite
      // name.
      default:
        Debug.LogWarning(
          string.Format("Code not recognize. WeaponType: {0}",
                        weaponType));
        break;
      }

      ChangeDisplay(spriteName);
    }

    public void ChangeDisplay(GameWeaponBase weapon)
    {
      // Explosives are told apart by subtype; a subtype other than HE or flashbang leaves the name
      // empty.
      if (weapon.WeaponType == ConstWeapon.Explosive)
      {
        var spriteName = string.Empty;
        var grenade = (GameWeaponExplosive)weapon;
        switch (grenade.ExplosiveType)
        {
        case ConstWeapon.ExplosiveHE:
          spriteName = GrenadeHEIcon;
          break;

        case ConstWeapon.ExplosiveFlashbang:
          spriteName = GrenadeFlashbangIcon;
          break;
        }

        ChangeDisplay(spriteName);
      }
      else
      {
        ChangeDisplay(weapon.WeaponType);
      }
    }
  }
}
