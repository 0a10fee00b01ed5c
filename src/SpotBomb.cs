/*
 * Marker component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace TELVILIO
{
public class SpotBomb : MonoBehaviour
{
}
}
