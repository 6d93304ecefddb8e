/*
 * Holds a reference to the PongPaddle linked to this score zone.
 */
using UnityEngine;

namespace UnityStandardAssets.Network
{
  public class PongScoreZone : MonoBehaviour
  {
    public PongPaddle linkedPlayer;
  }
}
