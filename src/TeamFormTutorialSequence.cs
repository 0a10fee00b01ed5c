/*
 * A tutorial step that shows a team's logo, its name in TeamLabel, and the same country flag on
 * both the left and right sprites.
 */
namespace TELVILIO
{
    public class TeamFormTutorialSequence : BaseTutorialSequence
    {
        public UISprite SpriteLogo;
        public UISprite LeftNationalitySprite;
        public UISprite RightNationalitySprite;
        public UILabel TeamLabel;

        public void SetData(string teamName, string teamLogo, string countryCode)
        {
            UtilImage.SetLogo(SpriteLogo, teamLogo);
            UtilImage.SetFlag(LeftNationalitySprite, countryCode);
            UtilImage.SetFlag(RightNationalitySprite, countryCode);
            TeamLabel.text = teamName;
        }
    }
}
