/*
 * Starts furniture animations by setting named triggers on an Animator, and defines the
 * serializable waypoint data that furniture uses for paths. Each Play method sets exactly one
 * trigger, so the Animator controller must define a trigger parameter with that name.
 * PlaySpawnAnim chooses a spawn trigger according to whether the item hangs. A FurnitureWayPoint
 * pairs a start marker with an entrance marker, and it starts with both markers null, an empty
 * animation type and IsFull false.
 */
using UnityEngine;

namespace TELVILIO
{
	public class FurnitureViewer : MonoBehaviour {

        public UnityEngine.Animator Anim;

        public void PlaySpawn01()
        {
            Anim.SetTrigger("TriggerSpawn01");
        }
        public void PlaySpawn02()
        {
            Anim.SetTrigger("TriggerSpawn02");
        }
        public void PlaySpawn03()
        {
            Anim.SetTrigger("TriggerSpawn03");
        }
        
        public void PlayRefrigerator()
        {
            Anim.SetTrigger("TriggerRefrigerator");
        }
        public void PlayBenchpress()
        {
            Anim.SetTrigger("TriggerBenchpress");
        }
        public void PlayPhone()
        {
            Anim.SetTrigger("TriggerPhone");
        }
        public void PlayPrinter()
        {
            Anim.SetTrigger("TriggerPrinter");
        }
        public void PlayWashing()
        {
            Anim.SetTrigger("TriggerWashing");
        }
        public void PlaySlot()
        {
            Anim.SetTrigger("TriggerSlot");
        }
        public void PlayPCStart()
        {
            Anim.SetTrigger("TriggerPCStart");
        }
        public void PlayPCEnd()
        {
            Anim.SetTrigger("TriggerPCEnd");
        }
        public void PlayPhotonStart()
        {
            Anim.SetTrigger("TriggerPhotonStart");
        }
        public void PlayPhotonEnd()
        {
            Anim.SetTrigger("TriggerPhotonEnd");
        }
        public void PlayShowerStart()
        {
            Anim.SetTrigger("TriggerShowerStart");
        }
        public void PlayShowerEnd()
        {
            Anim.SetTrigger("TriggerShowerEnd");
        }
        public void PlayWCStart(){
            Anim.SetTrigger("TriggerWCStart");
        }
        public void PlayWCEnd(){
            Anim.SetTrigger("TriggerWCEnd");
        }

        
		/// <summary>
		/// A hanging item plays TriggerSpawn03, and any other item plays TriggerSpawn02.
		/// </summary>
		public void PlaySpawnAnim(bool isHanging)
        {
            if (isHanging)
            {
                PlaySpawn03();
            } else
            {
                PlaySpawn02();
            }
		}
	}

    [System.Serializable]
	public class FurnitureWayPoint
    {
        public Transform Start;
        public Transform Entrance;
        public string AnimType;
        public bool IsFull;
        public FurnitureWayPoint()
        {
            Start = null;
            Entrance = null;
            AnimType = string.Empty;
            IsFull = false;
        }
    }
}
