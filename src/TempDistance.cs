/*
 * Holds one inspector-set Distance value and has no behaviour of its own.
 */
using UnityEngine;

namespace TELVILIO
{
    public class TempDistance : MonoBehaviour 
    {
        public float Distance;
    }
}
