// Stands in for NGUI's UITweener (NGUI 2.x, with the game's static ignoreTimeScale and Reset(bool)): it moves a factor 0..1 over duration after delay, forward or back; a Once tween then stops.
using UnityEngine;

public class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public static bool ignoreTimeScale = true;

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;

	private float m_fFactor;
	private float m_fDirection = 1f;
	private float m_fDelayLeft = -1f;

	private void Update()
	{
		float fDelta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (m_fDelayLeft < 0f)
		{
			m_fDelayLeft = delay;
		}
		if (m_fDelayLeft > 0f)
		{
			m_fDelayLeft -= fDelta;
			return;
		}
		m_fFactor += m_fDirection * fDelta / ((duration > 0f) ? duration : 0.001f);
		if (style == Style.Loop)
		{
			m_fFactor -= (float)System.Math.Floor(m_fFactor);
		}
		else if (style == Style.PingPong && (m_fFactor > 1f || m_fFactor < 0f))
		{
			m_fFactor = (m_fFactor > 1f) ? 2f - m_fFactor : -m_fFactor;
			m_fDirection = -m_fDirection;
		}
		if (style == Style.Once && ((m_fDirection > 0f && m_fFactor >= 1f) || (m_fDirection < 0f && m_fFactor <= 0f)))
		{
			m_fFactor = System.Math.Clamp(m_fFactor, 0f, 1f);
			OnUpdate(m_fFactor);
			enabled = false;
			return;
		}
		OnUpdate(m_fFactor);
	}

	protected virtual void OnUpdate(float fFactor)
	{
	}

	public void Play(bool bForward)
	{
		m_fDirection = bForward ? 1f : -1f;
		enabled = true;
	}

	// Back to the start of the given direction; the delay runs again.
	public void Reset(bool bForward)
	{
		m_fDelayLeft = -1f;
		m_fFactor = bForward ? 0f : 1f;
		OnUpdate(m_fFactor);
	}
}
