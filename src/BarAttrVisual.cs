/*
 * Shows one player attribute as an icon, a name, a value label and a filled bar, with an optional
 * potential bar for the user's own player. ChangeDisplay stores the player data, attribute key and
 * apparel list in fields. UpdateAttrBarValue and ShowTooltip read those fields later, so
 * ChangeDisplay must run before either of them. ActivatePotentialBarWithAnim tweens the potential
 * bar from white back to its captured color and runs the stored callback when the tween finishes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class BarAttrVisual : MonoBehaviour
    {
        private const float _differencePositionLabel = 35f;

        public UISprite Icon;

        public UILabel Name;
        public UISprite CurrentAttrBar;
        public UISprite PotentialAttrBar;
        public UILabel CharAttrLabel;
        public GameObject MaxObject;
        public UIPlayTween AttrPlayTween;
        public TweenColor AttrTweenColor;
        public ButtonTELVILIO TooltipButton;
        private Color _originalColor;
        private EventDelegate.Callback _callback;
        private BasePlayerData _playerData;
        private string _attrType;
        private List<GamePellanoCostumeData> _apparel;

        public void ChangeDisplay( BasePlayerData playerData, string attributeType, bool isSelfData, List<GamePellanoCostumeData> apparel )
        {
            // Captures the potential bar's current color; ActivatePotentialBarWithAnim later uses
            // it as the tween's end color.
            _originalColor = PotentialAttrBar.color;
            PotentialAttrBar.gameObject.SetActive( false );
            MaxObject.SetActive( false );

            UtilImage.SetAttributeIcon( Icon, attributeType );

            var attrName = ConstAttribute.GetAttrName( attributeType );
            Name.text = attrName;

            _playerData = playerData;
            _attrType = attributeType;
            _apparel = apparel;

            // This is the base value without apparel bonuses, and only the MAX check below uses
            // it.
            var currentValue = playerData.CurrentAttr[attributeType];

            UpdateAttrBarValue();

            if ( isSelfData )
            {
                var selfData = ( SelfUserPlayerData )playerData;
                var maxValue = selfData.CalculateMax()[attributeType];
                // The fill is the calculated max over the global MaxAttr; for example, a max of 60
                // with MaxAttr 100 gives 0.6.
                PotentialAttrBar.fillAmount = ( float )maxValue / BaseInstanceSystem<SystemStatic>.GetInstance().General.MaxAttr;
                var isRevealed = selfData.Potential.Revealed.Contains( attributeType );
                PotentialAttrBar.gameObject.SetActive( isRevealed );

                // The MAX marker compares the base value, not the apparel-boosted total, against
                // the calculated max.
                var isMax = ( currentValue >= maxValue ) ? true : false;
                MaxObject.SetActive( isMax );
            }

            else
            {
                PotentialAttrBar.gameObject.SetActive( false );
            }

            // Set replaces any earlier handler, so repeated ChangeDisplay calls don't stack
            // tooltip handlers.
            EventDelegate.Set( TooltipButton.OnFinished, ShowTooltip );
        }

        private void ShowTooltip()
        {
            var attrName = ConstAttribute.GetAttrName( _attrType );
            var attrDesc = ConstAttribute.GetAttrDesc( _attrType );
            Tooltip.ShowTooltip( attrName, attrDesc );
        }

        public void UpdateAttrBarValue()
        {
            var currentValue = _playerData.CurrentAttr[_attrType];
            var itemValue = 0;

            // Sums the bonus of every apparel item whose AttrType equals this attribute, using an
            // ordinal string compare.
            foreach ( var apparel in _apparel )
            {
                if ( string.Equals( apparel.AttrType, _attrType ) )
                {
                    itemValue += apparel.AttrValue;
                }
            }

            // With no bonus the label shows the plain value; otherwise it shows the total in
            // yellow NGUI color markup, so base 40 plus apparel 5 shows 45.
            if ( itemValue == 0 )
                CharAttrLabel.text = UtilTextFormat.FormatNumber( currentValue );
            else
            {
                var total = currentValue + itemValue;
                CharAttrLabel.text = string.Format( "[c][FFED09FF]{0}[-][/c]", UtilTextFormat.FormatNumber( total ) );
            }

            // The bar always reflects the base value only, so it can look shorter than the boosted
            // number on the label.
            CurrentAttrBar.fillAmount = ( float )( currentValue ) / BaseInstanceSystem<SystemStatic>.GetInstance().General.MaxAttr;
        }

        public void ActivatePotentialBar()
        {
            PotentialAttrBar.gameObject.SetActive( true );
        }

        public void ActivatePotentialBarWithAnim( EventDelegate.Callback callback )
        {
            _callback = callback;

            PotentialAttrBar.gameObject.SetActive( true );

            AttrTweenColor.from = Color.white;
            AttrTweenColor.to = _originalColor;

            Debug.Log( "Start Play Tween" );

            // Set replaces the previous onFinished handler, so only the latest callback runs when
            // this tween ends.
            EventDelegate.Set( AttrPlayTween.onFinished, OnFinishedAnim );
            AttrPlayTween.Play( true );
        }

        private void OnFinishedAnim()
        {
            UtilGeneral.ExecuteCallback( ref _callback );
        }
    }
}
