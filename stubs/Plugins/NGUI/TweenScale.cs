// Stands in for NGUI's TweenScale (NGUI 2.x): it scales its transform from `from` to `to` as the tween goes.
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1f, 1f, 1f);
	public Vector3 to = new Vector3(1f, 1f, 1f);

	protected override void OnUpdate(float fFactor)
	{
		transform.localScale = Vector3.Lerp(from, to, fFactor);
	}
}
