/*
 * Holds a Container transform and a private label list; it defines no methods.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVILIO
{
    public class GHPlayerScaleUI : MonoBehaviour
    {
        public Transform Container;
        private List<UILabel> _labelList;
    }
}
