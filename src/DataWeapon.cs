using UnityEngine;

namespace TELVILIO
{
public class DataWeapon : ScriptableObject
{

	// 0 Weapon
	public string WeaponName ; // AK -- collection
	public int Damage ; // same
	public float Penetration ; //same
	public float SoundDistance;
			
	public int BulletMagazine ; // fixed
	public int BulletMax ; // fixed
	public float ReloadFrame ; // fixed
	public float FireDelay ; //same
	
	// 2 Accuracy
	public float AccurateRange ; //same
	public float AccurateSpan ; //same
	public float AccuracyBase ; //same
	public float AccuracyDropNear ;//same
	public float AccuracyDropFar ; //same

	/// <summary>
	/// Loads the asset from Resources/Data/Weapon under the given name. The result is null if there
	/// is no such asset.
	/// </summary>
	public static DataWeapon GetModel(string weaponName)
	{
		return Resources.Load<DataWeapon> (string.Format("Data/Weapon/{0}", weaponName));
	}
}

}
