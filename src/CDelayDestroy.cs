/*
 * Destroys its game object once more than three seconds pass after Start.
 */
using UnityEngine;

public class CDelayDestroy : MonoBehaviour
{
	private float fTime;

	void Start( )
	{
		fTime = Time.time;
	}

	public void Update()
	{
		if(Time.time - fTime > 3.0f)
		{
			Destroy(this.gameObject);
		}
	}
}
