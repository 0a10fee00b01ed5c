/*
 * Holds a tile's grid position as a component on a scene object.
 */
using UnityEngine;

namespace TELVILIO
{
  public class TileModel : MonoBehaviour
  {
    public TilePositionData Position;
  }
}
