/*
 * Runs the registration step of a tutorial: the player types a team name, picks a nationality from
 * a generated dropdown and a logo from a fixed set, then submits. On Awake, country rows are
 * reused or created and laid out, a default country is selected and the logo slots are filled.
 * Scene toggles and clicks call the public handlers, which share the selected logo and country
 * index. Submitting validates the name and sends it through ProfileRequestHandler.EditCharData.
 * The callback copies the values into SelfUserData, marks owned items as revealed and fires the
 * inherited _onClick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class RegisterTutorialSequence : BaseTutorialSequence
    {
        #region Asset
        public UIInput NameInput;

        /// <summary>
        /// Rows already in this list are reused. SetCountryList adds clones until there is one row
        /// per country code.
        /// </summary>
        public List<NationalityElement> NationalityList;
        public List<LogoElement> LogoList;

        public NationalityElement NationalityTemplate;
        public GameObject PopupNationality;
        public Transform NationalityWrapper;
        public UILabel SelectedNationalityLabel;
        public UISprite SelectedNationalitySprite;

        public UIWidget WidgetScrollView;

        //feedback message
        public UILabel ErrorMessageLabel;

        public UIScrollView ScrollView;
        #endregion

        #region Data
        /// <summary>
        /// Stays null until a logo toggle turns on, and is sent as it stands with the edit request.
        /// </summary>
        private string _selectedLogo;

        /// <summary>
        /// These are the logo ids shown in the logo slots. LogoList needs at least this many
        /// entries, because SetLogoList indexes it by position.
        /// </summary>
        public static string[] AvailLogo = new string[]{
            "LOG00001",
            "LOG00002",
            "LOG00003",
            "LOG00004",
        };

        /// <summary>
        /// An index into both UtilCountry.CountryCodeList and NationalityList. It decides where the
        /// dropdown scrolls when it opens.
        /// </summary>
        private int _selectedCountryIdx;

        /// <summary>
        /// Set to true once any logo is chosen and never reset here. It is passed along with the
        /// edit request.
        /// </summary>
        private bool _logoChecked;
        #endregion

        #region Unity Function

        private void Awake()
        {
            SetCountryList();
            SetLogoList();
            ErrorMessageLabel.text = string.Empty;
        }

        #endregion

        #region Custom Func
        private void SetCountryList()
        {
            var countryList = UtilCountry.CountryCodeList;
            // The loop starts at the current count, so existing rows are reused and only the
            // shortfall is cloned from the template. With 3 rows and 10 codes, 7 new rows are
            // made.
            for (int i = NationalityList.Count; i < countryList.Length; i++)
            {
                var element = UtilGeneral.InstantiateObject<NationalityElement>(NationalityTemplate.gameObject, NationalityWrapper);
                NationalityList.Add(element);
            }

            for (int i = 0; i < countryList.Length; i++)
            {
                NationalityList[i].SetData(countryList[i]);
                // Rows are stacked 40 units apart going down, so index 3 sits at y = -120. The
                // same 40 sizes the scroll widget below.
                NationalityList[i].transform.localPosition = new Vector3(0, i * -40, 0);
            }
            // The default country is index 10, so the list needs at least 11 codes.
            // SetSelectedItem then recomputes the index from the row's label.
            _selectedCountryIdx = 10;
            SetSelectedItem(NationalityList[_selectedCountryIdx].CountryNameLabel.text, NationalityList[_selectedCountryIdx].CountrySprite);

            // The height matches the stacked rows, so 50 codes give 2000. The collider is resized
            // to fit the new height.
            WidgetScrollView.height = countryList.Length * 40;
            WidgetScrollView.ResizeCollider();
        }

        private void SetLogoList()
        {
            for (int i = 0; i < AvailLogo.Length; i++)
            {
                LogoList[i].SetLogo(AvailLogo[i]);
            }
        }

        #endregion

        #region UI Action

        public void OnLogoSelected()
        {
            // Handles both toggle directions. Turning on marks the logo as chosen and gives it an
            // opaque grey background. Turning off restores a translucent white background but does
            // not clear _selectedLogo.
            if (UIToggle.current.value)
            {
                var element = UIToggle.current.gameObject.GetComponent<LogoElement>();
                element.Background.color = new Color32(221, 221, 221, 255);
                _selectedLogo = element.LogoID;
                Debug.Log(_selectedLogo);
                _logoChecked = true;
            }
            else
            {
                var element = UIToggle.current.gameObject.GetComponent<LogoElement>();
                element.Background.color = new Color32(255, 255, 255, 100);
            }
        }

        public void OnDropDownClick()
        {
            TurnDropDownMenu();
        }

        public void OnNationalityChanged()
        {
            // Only a toggle turning on acts. The chosen country becomes the selection, and
            // TurnDropDownMenu then flips the popup, closing it when it is open.
            if (UIToggle.current.value)
            {
                var nationality = UIToggle.current.gameObject.GetComponent<NationalityElement>();
                SetSelectedItem(nationality.CountryNameLabel.text, nationality.CountrySprite);
                TurnDropDownMenu();
            }
        }

        private void TurnDropDownMenu()
        {
            // Opening refreshes the collider and jumps the scroll view to the selected row so that
            // row is in view. Closing only hides the popup.
            if (!PopupNationality.activeInHierarchy)
            {
                PopupNationality.SetActive(true);
                WidgetScrollView.ResizeCollider();
                UtilGeneral.ScrollFocusInstant(ScrollView, NationalityList[_selectedCountryIdx].transform.localPosition);
            }
            else
            {
                PopupNationality.SetActive(false);
            }
        }

        private void SetSelectedItem(string countryLabel, UISprite countrySprite)
        {
            SelectedNationalityLabel.text = countryLabel;
            SelectedNationalitySprite.spriteName = countrySprite.spriteName;

            // The index is found by matching the shown label against each code's nationality name.
            // If no name matches, the previous index is kept.
            var countryCodeList = UtilCountry.CountryCodeList;
            for (int i = 0; i < countryCodeList.Length; i++)
            {
                var label = UtilCountry.GetTeamNationality(countryCodeList[i]);

                if (string.Equals(countryLabel, label))
                {
                    _selectedCountryIdx = i;
                    break;
                }
            }
        }

        public void OnRegisterClick()
        {
            // An empty name is rejected early, with the same message a pattern failure shows.
            if (string.IsNullOrEmpty(NameInput.value))
            {
                GeneralPopUpConfirmation.ShowInformation("Invalid Name", "Name must be 3 - 15 characters, alphabet A-Z a-z 0-9.");
                return;
            }
            var nameInput = NameInput.value;
            // The nationality code comes from the displayed label, not from _selectedCountryIdx.
            var nationality = UtilCountry.GetNationalityCode(SelectedNationalityLabel.text);

            // The whole name must be 3 to 15 characters of letters, digits and , . ' - with words
            // separated by single spaces, and no leading or trailing space; IgnoreCase lets
            // capitals through. For example, "Red Team" passes, while "ab" and "Red  Team" fail.
            string regPattern = "(?=^[a-z0-9,.'-]{1,}(?:[ ][a-z0-9,.'-]{1,})*$).{3,15}$";
            bool checkPattern = System.Text.RegularExpressions.Regex.IsMatch(nameInput, regPattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            if (!checkPattern)
            {
                GeneralPopUpConfirmation.ShowInformation("Invalid Name", "Name must be 3 - 15 characters, alphabet A-Z a-z 0-9.");
                return;
            }

            // Local user data changes only inside this callback. It sets the team name, user name,
            // nationality and logo, then completes the step.
            ProfileRequestHandler.EditCharData(nameInput, _selectedLogo, nationality, _logoChecked, delegate ()
             {
                 SelfUserData.GetInstance().UserCharData.Team.Name = nameInput;
                 SelfUserData.GetInstance().UserCharData.UserName = nameInput;
                 SelfUserData.GetInstance().UserCharData.Nationality = nationality;
                 SelfUserData.GetInstance().UserCharData.Team.Logo = _selectedLogo;
                 OnLoadInitialDataCompleted();
             });
        }

        private void OnLoadInitialDataCompleted()
        {
            var revealedItem = SystemPersistence.GetInstance().User.RevealedItem;
            var inventory = SelfUserData.GetInstance().UserInventory;

            // Every card, weapon, match skin and costume the player already owns is marked as
            // revealed, then saved once. Both skin kinds share UserSkinSet.
            foreach (var cardKV in inventory.CardList)
            {
                revealedItem.UserCardSet.Add(cardKV.Key);
            }

            foreach (var wpnKV in inventory.WeaponList)
            {
                revealedItem.UserWeaponSet.Add(wpnKV.Key);
            }

            foreach (var wpnSkinKV in inventory.MatchSkinList)
            {
                revealedItem.UserSkinSet.Add(wpnSkinKV.Key);
            }

            foreach (var costSkinKV in inventory.PellanoCostumeList)
            {
                revealedItem.UserSkinSet.Add(costSkinKV.Key);
            }

            revealedItem.SaveData();
            // _onClick is inherited and may be null, so it is checked before it is invoked.
            if (_onClick != null)
            {
                _onClick();
            }
        }
        #endregion
    }
}
