/*
 * Defines the nine player attribute codes, their display names and their description texts.
 * AttributeTypeList fixes their order. GetAttrName maps a code to its display name through a
 * switch, and GetAttrDesc looks the code up in AttributeDescriptions.
 */
using System.Collections.Generic;

namespace TELVILIO
{
    public class ConstAttribute
    {
        public const string AIM = "AIM";
        public const string RFX = "RFX";
        public const string DXT = "DXT";
        public const string AWR = "AWR";
        public const string TWK = "TWK";
        public const string MVM = "MVM";
        public const string ADR = "ADR";
        public const string WCK = "WCK";
        public const string BRV = "BRV";

        public const string AIM_Lang = "Aim";
        public const string RFX_Lang = "Reflex";
        public const string DXT_Lang = "Dexterity";
        public const string AWR_Lang = "Awareness";
        public const string TWK_Lang = "Teamwork";
        public const string MVM_Lang = "Movement";
        public const string ADR_Lang = "Adrenaline";
        public const string WCK_Lang = "Wickedness";
        public const string BRV_Lang = "Bravery";

        /// <summary>
        /// Gives the nine codes a fixed order, which enumerating a dictionary does not promise.
        /// </summary>
        public static readonly string[] AttributeTypeList = new string[]
        {
            AIM,
            RFX,
            DXT,
            AWR,
            TWK,
            MVM,
            ADR,
            WCK,
            BRV
        };

        /// <summary>
        /// This field is public, static and not readonly, so any code can replace or edit it, and
        /// GetAttrDesc reflects such changes. The MVM text uses a non-breaking space between dodge
        /// and bullets.
        /// </summary>
        public static Dictionary<string, string> AttributeDescriptions = new Dictionary<string, string>
        {
            {AIM, "Player accuracy when using weapon"},
            {RFX, "Player respond speed when facing an enemy"},
            {DXT, "Ability to throw, do headshot, fast reload, and stabilize firing rate"},
            {AWR, "Player attention to surrounding and blind spot"},
            {TWK, "Contributes to total team card capacity, higher teamwork also makes player unselfish"},
            {MVM, "Chance to dodge\u00A0bullets, do jump shots and other pro moves"},
            {ADR, "+1 armor for every 10 points, higher adrenaline also trigger traits more often"},
            {WCK, "Chance to backstab using knife and faster bomb defusal/planting"},
            {BRV, "How fast a player walk and act confidently."}
        };

        /// <summary>
        /// Unknown codes, including other casings such as aim, come back unchanged; a null code
        /// also falls through and returns null.
        /// </summary>
        public static string GetAttrName(string attributeType)
        {
            switch (attributeType)
            {
                case AIM: return AIM_Lang;
                case RFX: return RFX_Lang;
                case DXT: return DXT_Lang;
                case AWR: return AWR_Lang;
                case TWK: return TWK_Lang;
                case MVM: return MVM_Lang;
                case ADR: return ADR_Lang;
                case WCK: return WCK_Lang;
                case BRV: return BRV_Lang;
            }
            return attributeType;
        }

        /// <summary>
        /// TryGetValue resets attrDesc to null when the code is missing, so the string.Empty start
        /// value is never returned and callers get null. A null code throws ArgumentNullException.
        /// </summary>
        public static string GetAttrDesc(string attributeType)
        {
            var attrDesc = string.Empty;
            AttributeDescriptions.TryGetValue(attributeType, out attrDesc);
            return attrDesc;
        }
    }
}
