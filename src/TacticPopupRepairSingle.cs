/*
 * Runs a two-stage popup for repairing one inventory weapon. Show fills the initial block with the
 * weapon, repair cost and durability icons, and fills the completion block in advance. The OK
 * button passes RepairAnimation to the caller's stored callback, so the caller decides when the
 * progress animation plays. The close and completion buttons only deactivate the object.
 */
using UnityEngine;

namespace TELVILIO
{
	public class TacticPopupRepairSingle : MonoBehaviour
	{
		public Animation Anim;

		[Header("Initial")]
		public GameObject BlockInitial;
		public UILabel InitialLabelTitle;
		public UILabel InitialLabelInfo;
		public UILabel InitialLabelPrice;
		public DisplayWeapon InitialWeaponDisplay;
		public GameObject[] InitialIconsDurability;

		public ButtonTELVILIO InitialButtonOK;
		public ButtonTELVILIO InitialButtonClose;

		[Header("Complete")]
		public GameObject BlockComplete;
		public UILabel CompleteLabelInfo;
		public DisplayWeapon CompleteWeaponDisplay;

		public ButtonTELVILIO CompleteButtonOK;

		// Buffer
		private System.Action<System.Action> _onRepair;

		void Awake()
		{
			EventDelegate.Set(this.InitialButtonOK.OnFinished, DoRepair);
			EventDelegate.Set(this.CompleteButtonOK.OnFinished, Close);
			EventDelegate.Set(this.InitialButtonClose.OnFinished, Close);
		}

		public void Show(string weaponGID, System.Action<System.Action> onRepair)
		{
			// Assignment
			this._onRepair = onRepair;

			// State
			gameObject.SetActive(true);
			BlockInitial.SetActive(true);
			BlockComplete.SetActive(false);
			SelfUserData userdata = SelfUserData.GetInstance();
			UserInventoryData inven = userdata.UserInventory;

			// Data
			int maxDurability = BaseInstanceSystem<SystemStatic>.GetInstance().General.MaxDurability;
			UserInventoryData.InventoryWeapon myweapon = inven.WeaponList[weaponGID];
			GameWeaponBase weapon = BaseCollectionSystem<CollectionWeapons, GameWeaponBase>.GetInstance().GetData(myweapon.WeaponID);
			// Missing durability sets the cost, e.g. max 5 and durability 2 give restoreDur 3, so
			// price is 3 × RefillPrice.
			int restoreDur = maxDurability - myweapon.Durability;
			int price = restoreDur * weapon.RefillPrice;

			// UI
			InitialLabelTitle.text = string.Format("Repair {0}", weapon.Name);
			InitialLabelInfo.text = string.Format("Restore {0} DUR(durability) of {1}?", restoreDur, weapon.Name);
			InitialLabelPrice.text = UtilTextFormat.FormatNumber(price);
			InitialWeaponDisplay.ChangeDisplay(weapon, myweapon.Durability);
			// The index carries over between the two loops. Icons below the current durability are
			// hidden and the rest are shown, so visible icons mark missing durability: durability
			// 2 with 5 icons hides 0–1 and shows 2–4. Durability must not exceed the icon count.
			int i = 0;
			for (; i < myweapon.Durability; i++)
			{
				InitialIconsDurability[i].SetActive(false);
			}
			for (; i < InitialIconsDurability.Length; i++)
			{
				InitialIconsDurability[i].SetActive(true);
			}
			CompleteLabelInfo.text = string.Format("Your {0} has been successfully repaired.", weapon.Name);
			// The completion view is prepared at full durability before any repair has run.
			CompleteWeaponDisplay.ChangeDisplay(weapon, maxDurability);

			// Animation
			ActiveAnimation.Play(Anim, "PopupGeneral", AnimationOrTween.Direction.Forward);
		}

		private void DoRepair()
		{
			// Gives RepairAnimation to the stored callback as its continuation.
			UtilGeneral.ExecuteCallback(ref _onRepair, RepairAnimation);
		}

		private void RepairAnimation()
		{
			ActiveAnimation.Play(Anim, "RepairProgress", AnimationOrTween.Direction.Forward);
		}

		private void Close()
		{
			// The blocks are not reset here, because Show resets them on the next open.
			gameObject.SetActive(false);
		}
	}
}
