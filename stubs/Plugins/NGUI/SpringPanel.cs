// Stands in for NGUI's SpringPanel (NGUI 2.x): it moves its panel to target and switches itself off on arrival.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	private void Update()
	{
		Vector3 v3Pos = Vector3.Lerp(transform.localPosition, target, System.Math.Min(1f, strength * Time.deltaTime));
		if (Vector3.Distance(v3Pos, target) < 0.01f)
		{
			v3Pos = target;
			enabled = false;
		}
		transform.localPosition = v3Pos;
	}
}
