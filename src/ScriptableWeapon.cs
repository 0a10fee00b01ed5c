/*
 * ScriptableObject assets that hold weapon data: the generic base gives a typed GetData, and the
 * empty non-generic base lets general and explosive weapon assets share one field type.
 */
using UnityEngine;

namespace TELVILIO
{
	public abstract class BaseScriptableWeapon : ScriptableObject {

	}


	public abstract class BaseExtendScriptable<T> : BaseScriptableWeapon {

		public abstract T GetData();

	}


	public class ScriptableWeapon : BaseExtendScriptable<GameWeaponGeneral> {

		public GameWeaponGeneral WeaponData;


		public override GameWeaponGeneral GetData() {
			return WeaponData;
		}

	}


	public class ScriptableWeaponExplosive : BaseExtendScriptable<GameWeaponExplosive> {
		
		public GameWeaponExplosive WeaponData;


		public override GameWeaponExplosive GetData() {
			return WeaponData;
		}

	}

}
