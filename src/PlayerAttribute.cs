/*
 * Holds nine integer player attributes and reaches them by name through a string indexer, which
 * returns 0 for unknown names and ignores writes to them. The copy constructor, the operators and
 * IsAttributeZero loop over ConstAttribute.AttributeTypeList and go through the indexer, so they
 * cover only names in that list. Each operator returns a new object and leaves its operands
 * unchanged. The grouped totals split the nine values into offense, tactic and mental triples,
 * whose sum is GetOverall.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class PlayerAttribute
    {
        public int AIM, DXT, RFX, AWR, TWK, MVM, ADR, WCK, BRV;

        public PlayerAttribute()
        {
        }

        /// <summary>
        /// Copies each listed attribute from the source. Fields whose names are missing from the
        /// list stay 0.
        /// </summary>
        public PlayerAttribute(PlayerAttribute source) : this()
        {
            foreach (var s in ConstAttribute.AttributeTypeList)
                this[s] = source[s];
        }

        /// <summary>
        /// Adds the two operands field by field for every listed name.
        /// </summary>
        public static PlayerAttribute operator +(PlayerAttribute attr1, PlayerAttribute attr2)
        {
            var attr = new PlayerAttribute();
            foreach (var attType in ConstAttribute.AttributeTypeList)
                attr[attType] = attr1[attType] + attr2[attType];
            return attr;
        }

        /// <summary>
        /// Adds only the listed names that the dictionary contains. Other keys are ignored and
        /// missing keys keep attr1's value. For example, AIM 5 plus {"AIM": 2, "XYZ": 9} gives AIM
        /// 7.
        /// </summary>
        public static PlayerAttribute operator +(PlayerAttribute attr1, Dictionary<string, int> incParameter)
        {
            var attr = new PlayerAttribute();
            foreach (var attType in ConstAttribute.AttributeTypeList)
            {
                if (incParameter.ContainsKey(attType))
                    attr[attType] = attr1[attType] + incParameter[attType];
                else
                    attr[attType] = attr1[attType];
            }

            return attr;
        }

        public static PlayerAttribute operator *(PlayerAttribute attr1, float modifier)
        {
            var attr = new PlayerAttribute();
            foreach (var attType in ConstAttribute.AttributeTypeList)
                attr[attType] = Mathf.Max(1, Mathf.CeilToInt(attr1[attType] * modifier));
            return attr;
        }

        public static PlayerAttribute GetInverse(PlayerAttribute attr1)
        {
            var attr = new PlayerAttribute();
            // Negates each listed value, so adding the result to the original gives zero across
            // the list.
            foreach (var attType in ConstAttribute.AttributeTypeList)
                attr[attType] = -attr1[attType];
            return attr;
        }

        public int this[string attribute]
        {
            get
            {
                switch (attribute)
                {
                    case "AIM":
                        return AIM;
                    case "DXT":
                        return DXT;
                    case "RFX":
                        return RFX;
                    case "AWR":
                        return AWR;
                    case "TWK":
                        return TWK;
                    case "MVM":
                        return MVM;
                    case "ADR":
                        return ADR;
                    case "WCK":
                        return WCK;
                    case "BRV":
                        return BRV;
                    default: // invalid
                        return 0;
                }
            }
            set
            {
                // Names the switch does not match fall through without changing any field.
                switch (attribute)
                {
                    case "AIM":
                        AIM = value;
                        break;
                    case "DXT":
                        DXT = value;
                        break;
                    case "RFX":
                        RFX = value;
                        break;
                    case "AWR":
                        AWR = value;
                        break;
                    case "TWK":
                        TWK = value;
                        break;
                    case "MVM":
                        MVM = value;
                        break;
                    case "ADR":
                        ADR = value;
                        break;
                    case "WCK":
                        WCK = value;
                        break;
                    case "BRV":
                        BRV = value;
                        break;
                }
            }
        }

        public int GetOverall()
        {
            return (AIM + DXT + RFX + AWR + TWK + MVM + ADR + WCK + BRV);
        }

        public int GetOffense()
        {
            return (AIM + DXT + RFX);
        }

        public int GetTactic()
        {
            return (AWR + TWK + MVM);
        }

        public int GetMental()
        {
            return (ADR + WCK + BRV);
        }

        public bool IsAttributeZero()
        {
            // True only when every listed attribute reads 0.
            foreach (var att in ConstAttribute.AttributeTypeList)
                if (this[att] != 0)
                    return (false);
            return (true);
        }

        public PlayerAttribute ShallowClone()
        {
            // All fields are ints, so the memberwise copy shares no state with the original.
            return (PlayerAttribute)MemberwiseClone();
        }
    }
}
