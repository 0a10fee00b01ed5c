/*
 * Shows one tactic card thumbnail: its capacity, a border coloured by side and its image. It keeps
 * the card ID from the last ChangeDisplay call and can play an expand tween or toggle an overlay.
 */
using UnityEngine;

namespace TELVILIO
{
  public class TacticCardThumbnails : MonoBehaviour
  {
    public UILabel CapacityLabel;
    public UISprite Border;
    public GameObject Overlay;
    public UITexture CardImage;

    [Header("===Tween===")]
    public UIPlayTween PlayTween;

    [HideInInspector]
    public string CardID;

    //---------------------
    // Public
    //---------------------
    private void OnEnable()
    {
      // Every time the object is enabled, the overlay starts hidden.
      SetActiveOverlay(false);
    }

    public void ChangeDisplay(BaseUserCards data)
    {
      CapacityLabel.text = data.Capacity.ToString();
      Border.color = UtilColor.GetCardSideColor(data.IsTerroristCard);

      CardID = data.CardID;
      UtilImage.SetCardThumbnail(CardImage, CardID);
    }

    public void ExpandTween()
    {
      PlayTween.Play(true);
    }

    public void SetActiveOverlay(bool isActive)
    {
      Overlay.SetActive(isActive);
    }
  }
}
