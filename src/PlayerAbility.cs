using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    /// <summary>
    /// Ability values derived from attributes and traits; the public fields are recomputed whenever
    /// a trait is applied or removed.
    /// </summary>
    [System.Serializable]
    public class PlayerAbility
    {
        // // root var
        // the attribute representation
        private PlayerAttribute _playerAttr;
        // activated trait on this player
        private List<PlayerTraitController> _traitEffect;
        // active buff : buff not come from attributes, its from trait only
        private HashSet<ConstTrait.Buff> _traitBuffs;

        // attr final after trait process
        public float ModAccuracy;
        public float ModDodge;
        public float ModHeadshot;
        public float ModTurnRate;
        public float ModMoveSpeedStat;
        public float ModTargetThreat;
        public float ModThrowDistPos;
        public float ModThrowDistNeg;
        public float ChanceBattleJump;
        public float ChanceBattleCrouch;
        public float ChanceSideArm;
        public float ChanceHE;
        public float ChanceKnife;
        public float ChanceBattleStrafe;
        public float ChanceHotspot;
        public float ChanceCampStay;
        public float ChanceSideKnife;
        public float ChanceDefuseRush;
        public float TimeAim;
        public float DistCampOffset;
        public float TimeReloadExtra;
        public float TimeShootNormal;
        public float TimeShootDelay;
        public float TimeStartRound;
        public float ValueThrowDegree;
        public float ValueBaseArmor;
        public float TimeBombReact;
        public float TimeBattleEndReact;
        public float TimeCampCycle;
        public float TimePlaceBomb;
        public float TimeDefuseBomb;
        public float DistHearFootstep;

        // mod
        public float ModDamage;
        public float ModMoveSpeedTrait;

        // constructor
        public PlayerAbility(PlayerAttribute playerAttr)
        {
            _playerAttr = playerAttr;
            _traitEffect = new List<PlayerTraitController>();
            _traitBuffs = new HashSet<ConstTrait.Buff>();
            // Attributes first, then mods and buffs; the trait list is empty at this point, so
            // these give base values.
            AdjustAttribute();
            AdjustMod();
            AdjustBuff();
        }

        public IEnumerable<PlayerTraitController> GetAffectingTrait()
        {
            return _traitEffect;
        }

        #region Buff
        public bool IsBuffActive(ConstTrait.Buff buff)
        {
            // Only traits of type Buff put values here.
            return _traitBuffs.Contains(buff);
        }
        #endregion Buff

        #region Adjust
        // calculate the attribute after trait effect 
        private void AdjustAttribute()
        {

            // attribute normalization factor
            float maxAttr = 1f + SystemStatic.GetInstance().General.MaxAttr;
            // clone attr
            PlayerAttribute final = new PlayerAttribute(_playerAttr);

            // apply trait changes
            foreach (PlayerTraitController trait in _traitEffect)
            {
                GameTrait.TraitEffect effect = trait.Effect;
                string key = effect.EffKey;

                switch (effect.EffType)
                {
                    case "Stats":
                        // Percent traits are computed from the base attribute, not the running
                        // total, so two +10% traits each add 10% of the base, rounded up; e.g.
                        // base 55 with +10% adds ceil(5.5) = 6.
                        final [key] += Mathf.CeilToInt(_playerAttr[key] * (0.01f * effect.EffValue));
                        break;
                    case "StatsFlat":
                        final [key] += Mathf.CeilToInt(effect.EffValue);
                        break;
                    case "AllStats":
                        // AllStats adds a percentage of every base attribute.
                        final += _playerAttr * (0.01f * effect.EffValue);
                        break;
                }
            }

            // apply bonus to ability foe each player
            {
                // reference
                FormulaCurve factor = MatchController.Instance.AbilityCurve;
                // base accuracy
                ModAccuracy = 0.6f + 0.4f * factor.LearningCurve.Evaluate(final.AIM / maxAttr);
                ModHeadshot = 1f * factor.ExpGrowth.Evaluate(final.DXT / maxAttr);
                // turn rate
                ModTurnRate = 0.4f + 0.6f * factor.ExpGrowth.Evaluate(final.RFX / maxAttr);
                // dodge rate
                ModDodge = 0.2f * factor.ExpGrowth.Evaluate(final.MVM / maxAttr);
                // move speed
                ModMoveSpeedStat = 0.8f + 0.4f * Mathf.Clamp01(final.BRV / maxAttr);
                // Ranges from -1 to 1 if the curve outputs 0 to 1.
                ModTargetThreat = -1f + 2f * factor.LearningCurve.Evaluate(final.TWK / maxAttr);
                // throw distance
                ModThrowDistPos = 1.3f - 0.3f * Mathf.Clamp01(final.DXT / maxAttr);
                ModThrowDistNeg = 0.2f + 0.8f * Mathf.Clamp01(final.DXT / maxAttr);
                // chance sidearm
                ChanceSideArm = 1f * factor.SideWeapon.Evaluate(final.MVM / maxAttr);
                // chance hotspot
                ChanceHotspot = 1f * factor.WaveCurve.Evaluate(final.AWR / maxAttr);
                // camping decision
                ChanceCampStay = 0.25f + 1f * factor.LearningCurve.Evaluate(final.TWK / maxAttr);
                ChanceDefuseRush = 1f * factor.ExpGrowth.Evaluate(final.BRV / maxAttr);
                // chance knife kill
                ChanceKnife = 1f * factor.WaveCurve.Evaluate(final.WCK / maxAttr);
                // for any player ignore knife in WCK below avg!, but overall ratio increase if WCK is high;
                ChanceSideKnife = 1f * factor.LateExpGrowth.Evaluate(final.WCK / maxAttr);

                // battle dynamics
                ChanceBattleStrafe = 1f * factor.ExpGrowth.Evaluate(final.MVM / maxAttr);
                ChanceBattleJump = 1f * factor.ExpGrowth.Evaluate(final.MVM / maxAttr);
                ChanceBattleCrouch = 1f * factor.ExpGrowth.Evaluate(final.MVM / maxAttr);
                ChanceHE = 0.3f + 0.7f * factor.LearningCurve.Evaluate(final.DXT / maxAttr);
                
                // faster aim to shoot time
                TimeAim = 1.2f - 1.1f * factor.ExpGrowth.Evaluate(final.RFX / maxAttr);
                // extra reload time
                TimeReloadExtra = 1.5f - 1.5f * factor.ExpGrowth.Evaluate(final.DXT / maxAttr);
                // delay to switch rate from normal to battle
                TimeShootDelay = 1.5f- 1.5f * factor.LearningCurve.Evaluate(final.RFX / maxAttr);
                // 0.5f to 3f sec per bullet
                TimeShootNormal = 0.5f + 2.5f * factor.LearningCurve.Evaluate(final.DXT / maxAttr);

                // react to bomb site reach
                TimeBombReact = 0f - 1f * factor.LearningCurve.Evaluate(final.AWR / maxAttr);
                // Can go negative at high awareness, e.g. a curve value of 1 gives -1.
                TimeStartRound = 2f - 3f * factor.LearningCurve.Evaluate(final.AWR / maxAttr);
                TimeBattleEndReact = 0f - 1f * factor.LearningCurve.Evaluate(final.AWR / maxAttr);

                // camping duration check
                TimeCampCycle = 0f - 2f * factor.LearningCurve.Evaluate(final.AWR / maxAttr);

                // site ability time
                TimeDefuseBomb = 6f - 4f * factor.LearningCurve.Evaluate(final.WCK / maxAttr);
                TimePlaceBomb = 5f - 4.5f * factor.LearningCurve.Evaluate(final.WCK / maxAttr);

                // hear distance
                DistHearFootstep = 2f * factor.LearningCurve.Evaluate(final.AWR / maxAttr);

                // offset to center of door, 1.5f full body width
                DistCampOffset = 3f - 2.9f *factor.WaveCurve.Evaluate(final.AWR / maxAttr);

                // throwing inaccuracy
                ValueThrowDegree = 15f - 15f * Mathf.Clamp01(final.DXT / maxAttr);

                // base armor for each armor purchase
                ValueBaseArmor = (float) (Mathf.Floor(Mathf.Clamp(final.ADR, 0f, maxAttr) / 5f));
            }
            
        }

        // adjust modification variable
        private void AdjustMod()
        {
            // Reset to 1 before summing, so removing a trait cannot leave its bonus behind.
            ModDamage = 1f;
            ModMoveSpeedTrait = 1f;
            // attribute changes trough mod
            foreach (PlayerTraitController trait in _traitEffect)
            {
                // skip no mod
                GameTrait.TraitEffect effect = trait.Effect;
                if (!effect.EffType.Equals("Mod"))
                {
                    continue;
                }
                // EffValue is a percent, e.g. 15 adds 0.15 to the modifier.
                float eff = 0.01f * effect.EffValue;
                switch(trait.Effect.EffKey)
                {
                    case "Damage": ModDamage += eff; break;
                    case "MoveSpeed": ModMoveSpeedTrait += eff; break;
                }
            }
        }

        // adjust active buffs
        private void AdjustBuff()
        {
            // Rebuilt from the trait list each time, so RemoveTrait drops the buff unless another
            // trait still grants it.
            _traitBuffs.Clear();
            // buff changes trough trait
            foreach (PlayerTraitController trait in _traitEffect)
            {
                // skip no buff
                GameTrait.TraitEffect effect = trait.Effect;
                if (!effect.EffType.Equals("Buff"))
                {
                    continue;
                }
                switch(trait.Effect.EffKey)
                {
                    case "EvadeBullet": _traitBuffs.Add(ConstTrait.Buff.EvadeBullet); break;
                    case "ForceKnife": _traitBuffs.Add(ConstTrait.Buff.ForceKnife); break;
                    case "Headshot": _traitBuffs.Add(ConstTrait.Buff.Headshot); break;
                    case "NoDodge": _traitBuffs.Add(ConstTrait.Buff.NoDodge); break;
                    case "PerfectAcc": _traitBuffs.Add(ConstTrait.Buff.PerfectAcc); break;
                }
            }
        }

        // auto adjust based on type
        private void AdjustTrait(PlayerTraitController trait)
        {
            // filter
            switch (trait.Effect.EffType)
            {
                // Only the group matching the changed trait's type is recomputed.
                case "Stats":
                case "StatsFlat":
                case "AllStats":
                // update only related trait
                    AdjustAttribute();
                    break;
                // update only related trait
                case "Mod":
                    AdjustMod();
                    break;
                // update only related trait
                case "Buff":
                    AdjustBuff();
                    break;
            }
        }
        #endregion Adjust

        #region Attribute
        // method to apply trait effect
        public void ApplyTrait(PlayerTraitController trait)
        {
            _traitEffect.Add(trait);
            // update the effect
            AdjustTrait(trait);
        }

        // remove this trait effect
        public void RemoveTrait(PlayerTraitController trait)
        {
            // The effect is recomputed from the remaining traits, so the removed trait's
            // contribution disappears.
            _traitEffect.Remove(trait);
            // update the effect
            AdjustTrait(trait);
        }
        #endregion Attribute
    }
}
