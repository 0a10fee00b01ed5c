/*
 * Holds two string lists, BestValue and Popular, for shop feature listings.
 */
namespace TELVILIO
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ShopFeaturesData
    {
        public List<string> BestValue;
        public List<string> Popular;
    }
}
