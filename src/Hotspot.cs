/*
 * An empty MonoBehaviour with no fields or methods, so attaching it adds a typed component and no
 * behaviour.
 */
using UnityEngine;

namespace TELVILIO
{
    public class Hotspot : MonoBehaviour
    {
    }
}
