// Stands in for MeleeWeaponTrail (the weapon swing trail effect): it keeps whether it emits; nothing is drawn.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
	public bool Emit { get; set; }
}
