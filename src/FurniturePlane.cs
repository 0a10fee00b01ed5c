/*
 * Links a furniture's plane collider back to its FurnitureController so that overlap hits can find
 * the owner.
 */
using UnityEngine;

namespace TELVILIO
{
	public class FurniturePlane : MonoBehaviour {

        #region public members

        public FurnitureController Controller { get; private set; }
        #endregion
        public void Initialize(FurnitureController controller)
        {
            Controller = controller;
        }

    }
}
