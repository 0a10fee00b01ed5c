/*
 * Renders one costume slot card: icon, colors, name, texture and the costume's attribute bonus.
 * ChangeDisplay chooses between two states. The default state applies to an empty or default
 * costume ID and shows the add button, an "Empty" label and a generic slot name. The equipped
 * state loads the costume texture and reads its name and bonus from the match or pellano costume
 * collection, depending on the slot type. DisablePlusButtonIfDefault is meant to be called after
 * ChangeDisplay, because ChangeDisplay hides DefaultLabel and this method can show it again.
 */
using UnityEngine;

namespace TELVILIO
{
    public class BlockSkinBase : MonoBehaviour
    {
        public UISprite Background;
        public UISprite Border;
        public UILabel Name;
        public UISprite Icon;
        public UITexture Texture;

        public UILabel AttrType;
        public UILabel AttrValue;

        public GameObject DisplayObject;
        public GameObject EmptyLabel;
        public GameObject AddObject;
        public GameObject AttrInfo;
        public GameObject IconChange;
        public GameObject DefaultLabel;

        [SerializeField]
        protected string _idCostume;

        public virtual void ChangeDisplay( string idCostume, EnumCostume type )
        {
            _idCostume = idCostume;

            UtilImage.SetIconSkinCard( Icon, type );

            // A slot counts as default when the ID is null, empty, or recognised by UtilCostume as
            // a default costume.
            var isDefault = string.IsNullOrEmpty( idCostume ) || UtilCostume.IsDefaultCostume( idCostume );
            var isMatchSkin = UtilCostume.IsMatchType( type );
            // The icon is black on match-type slots and white on pellano slots, whether or not a
            // costume is set.
            Icon.color = isMatchSkin == false ? Color.white : Color.black;
            Background.color = isDefault ? Color.white : UtilColor.GetSkinCardBackgroundColor( type );
            Border.color = isDefault ? Color.white : UtilColor.GetSkinCardBorderColor( isMatchSkin );

            // All of these toggles follow isDefault, and DefaultLabel always starts hidden so that
            // DisablePlusButtonIfDefault can turn it on afterwards.
            AddObject.SetActive( isDefault );
            AttrInfo.SetActive( isDefault == false );
            DisplayObject.SetActive( isDefault == false );
            IconChange.SetActive( isDefault == false );
            DefaultLabel.SetActive( false );
            // if idCostume is empty, reset every data, and display "Empty"
            if ( isDefault )
            {
                EmptyLabel.SetActive( true );
                AttrType.gameObject.SetActive( false );

                // The early return leaves Texture and the attribute value label holding whatever
                // an earlier call set, while their containers are hidden.
                SetDefaultName( Name, type );

                return;
            }

            UtilImage.SetCostume( Texture, type, idCostume );

            string attrType;
            string attrVal;
            string skinName;

            // Slot type decides the source: match slots read CollectionMatchCostumes, and every
            // other type reads CollectionPellanoCostumes.
            if ( UtilCostume.IsMatchType( type ) == false )
            {
                var data = BaseCollectionSystem<CollectionPellanoCostumes, GamePellanoCostumeData>.GetInstance().GetData( idCostume );
                skinName = data.Name;
                attrType = data.AttrType;
                attrVal = data.AttrValue.ToString();
            }
            else
            {
                var costumeData = BaseCollectionSystem<CollectionMatchCostumes, GameMatchCostumeData>.GetInstance().GetData( idCostume );
                skinName = costumeData.Name;
                attrType = costumeData.AttrType;
                attrVal = costumeData.AttrValue.ToString();
            }

            // if attrType is empty, don't display label attribute
            if ( string.IsNullOrEmpty( attrType ) )
            {
                // A costume with no attribute type still shows its name and texture, but the bonus
                // row is swapped for the empty label.
                EmptyLabel.SetActive( true );
                AttrType.gameObject.SetActive( false );
            }

            else
            {
                EmptyLabel.SetActive( false );
                AttrType.gameObject.SetActive( true );

                AttrType.text = ConstAttribute.GetAttrName( attrType );
                // The value gets a plus sign, so AttrValue 5 displays as "+5".
                AttrValue.text = string.Format( "+{0}", attrVal );
            }

            Name.text = skinName;
        }

        public void DisablePlusButtonIfDefault( string costumeID )
        {
            // Uses the same default test as ChangeDisplay; a non-default ID leaves the card
            // unchanged.
            if ( string.IsNullOrEmpty( costumeID ) || UtilCostume.IsDefaultCostume( costumeID ) )
            {
                AddObject.SetActive( false );
                DefaultLabel.SetActive( true );
            }
        }

        private void SetDefaultName( UILabel label, EnumCostume type )
        {
            // Any type other than these six leaves the Name text as it was. The method writes to
            // Name, and its only caller passes Name.
            switch ( type )
            {
                case EnumCostume.PellanoHead:
                    Name.text = "Head";
                    break;

                case EnumCostume.PellanoTorso:
                    Name.text = "Torso";
                    break;

                case EnumCostume.PellanoBottom:
                    Name.text = "Bottom";
                    break;

                case EnumCostume.PellanoFootwear:
                    Name.text = "Footwear";
                    break;

                case EnumCostume.MatchCT:
                    Name.text = "Counter Terrorist";
                    break;

                case EnumCostume.MatchTero:
                    Name.text = "Terrorist";
                    break;
            }
        }
    }
}
