/*
 * Describes a trait record, with its trigger and effect settings, keyed by TraitID through DataID.
 * The two description properties each pick a random line from the effect or activation text on
 * every read, so repeated reads can return different text.
 */
namespace TELVILIO
{
    using UnityEngine;

    public class GameTrait : BaseDataSystem
    {
        #region Json Override

        public string TraitID;
        public string Name;
        public string Description;
        public string[] EffectText;
        public string[] ActiveText;
        public bool IsPositive;
        public TraitTrigger Trigger;
        public TraitEffect Effect;

        #endregion

        #region Get Value

        public string DataID => TraitID;

        public string TraitActivateDescription => GetRandomContent(ActiveText);

        public string TraitEffectDescription => GetRandomContent(EffectText);

        #endregion

        #region Custom Func

        private string GetRandomContent(string[] contentList)
        {
            // Unity's int Range excludes its maximum, so the index runs from 0 to Length-1. An
            // empty array still yields index 0 and then throws, and a null array throws as well.
            int index = UnityEngine.Random.Range(0, contentList.Length);
            return contentList[index];
        }

        #endregion

        public class TraitTrigger
        {
            public string Code;
            public string SubCode;
            public float Delay;
            public float Chance;
        }

        public class TraitEffect
        {
            public string Target;
            public string EffType;
            public string EffKey;
            public float EffValue;
            public float Duration;
            public float Cooldown;
            public bool IsBuff;
        }
    }
}
