using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One instantiated prefab, owned and pooled by CVisualManager. Init scans the object once per use
/// and fills the caches the managers read; the original scale, particle sizes, shaders and
/// textures are kept from the first scan so a recycled object can be restored.
/// </summary>
public class CVisual
{
	public struct stSaveParticle
	{
		public float fStartSize;
		public float fEmissionRate;
	}

	public short								sVisualIndex;
	public GameObject							pGameObject;
	public Transform							pTransform;
	public string								strPath = string.Empty;

	public bool									bUnit;
	public bool									bAfterEffect;
	public bool									bReCycle;
	public float								fUseTime;
	public float								fDelayRendererEnableTime;

	public List<Renderer>						lstRenderer = new List<Renderer>();
	public List<ParticleSystem>					lstParticleSystem = new List<ParticleSystem>();
	public List<TrailRenderer>					lstTrailRenderer = new List<TrailRenderer>();
	public List<Collider>						lstCollider = new List<Collider>();
	public List<CCollisionProcess>				lstCollisionProcess = new List<CCollisionProcess>();

	public Dictionary<string, stSaveParticle>	dicSaveParticleSystem = new Dictionary<string, stSaveParticle>();
	public Dictionary<string, Transform>		dicBipSocket = new Dictionary<string, Transform>();
	public Dictionary<string, List<Texture>>	dicTexturePart = new Dictionary<string, List<Texture>>();
	public Dictionary<string, string>			dicShader = new Dictionary<string, string>();
	public float								fShaderAlpha = 1.0f;

	public Animation							pAnimation;
	public Animator								pAnimator;
	public Projector							pProjector;
	public UISprite								uiSpriteShadow;

	public List<string>							lstAnimation = new List<string>();
	public string								strLastAnimation = string.Empty;

	public Vector3								v3Scale = Vector3.one;

	private bool								m_bUse;
	private bool								m_bSaveScale;
	private List<GameObject>					m_lstHideChild = new List<GameObject>();

	public CVisual()
	{
	}

	public void Init(string strPath, bool bUnit, bool bAfterEffect)
	{
		this.strPath		= strPath;
		this.bUnit			= bUnit;
		this.bAfterEffect	= bAfterEffect;
		pTransform			= pGameObject.transform;

		// 재사용될 때 바뀌었을 수 있으므로 원본 크기는 처음 한번만 저장
		if (m_bSaveScale == false)
		{
			v3Scale			= pTransform.localScale;
			m_bSaveScale	= true;
		}

		lstRenderer			= new List<Renderer>(pGameObject.GetComponentsInChildren<Renderer>(true));
		lstParticleSystem	= new List<ParticleSystem>(pGameObject.GetComponentsInChildren<ParticleSystem>(true));
		lstTrailRenderer	= new List<TrailRenderer>(pGameObject.GetComponentsInChildren<TrailRenderer>(true));
		lstCollider			= new List<Collider>(pGameObject.GetComponentsInChildren<Collider>(true));
		lstCollisionProcess	= new List<CCollisionProcess>(pGameObject.GetComponentsInChildren<CCollisionProcess>(true));

		for (int i = 0; i < lstParticleSystem.Count; ++i)
		{
			if (dicSaveParticleSystem.ContainsKey(lstParticleSystem[i].name) == false)
			{
				stSaveParticle sSave	= new stSaveParticle();
				sSave.fStartSize		= lstParticleSystem[i].startSize;
				sSave.fEmissionRate		= lstParticleSystem[i].emissionRate;
				dicSaveParticleSystem.Add(lstParticleSystem[i].name, sSave);
			}
		}

		// 본 소켓은 이름으로 찾는다 (ArrowSocket, Bip01 HeadNub, 루트 이름 ...)
		Transform[] arrTransform = pGameObject.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < arrTransform.Length; ++i)
		{
			if (dicBipSocket.ContainsKey(arrTransform[i].name) == false)
			{
				dicBipSocket.Add(arrTransform[i].name, arrTransform[i]);
			}
		}

		// 투명 처리 후 복구할 원본 쉐이더
		for (int i = 0; i < lstRenderer.Count; ++i)
		{
			Material[] arrMaterial = lstRenderer[i].materials;
			if (arrMaterial == null)
			{
				continue;
			}

			for (int j = 0; j < arrMaterial.Length; ++j)
			{
				if (arrMaterial[j] != null && arrMaterial[j].shader != null && dicShader.ContainsKey(arrMaterial[j].name) == false)
				{
					dicShader.Add(arrMaterial[j].name, arrMaterial[j].shader.name);
				}
			}
		}

		pAnimation		= pGameObject.GetComponentInChildren<Animation>();
		pAnimator		= pGameObject.GetComponentInChildren<Animator>();
		pProjector		= pGameObject.GetComponentInChildren<Projector>();
		UISprite[] arrSprite = pGameObject.GetComponentsInChildren<UISprite>(true);
		uiSpriteShadow	= (arrSprite.Length > 0) ? arrSprite[0] : null;

		SetUse(true);
	}

	public void SetUse(bool bUse)
	{
		m_bUse		= bUse;
		fUseTime	= Time.time;
	}

	public bool GetUse()
	{
		return m_bUse;
	}

	/// <summary>
	/// Shows or hides the object; hiding with bChild also hides each child object, and showing
	/// brings back the children hidden so. Trails are held off for a moment after showing so a
	/// recycled object does not draw a streak from its old place.
	/// </summary>
	public void Enable(bool bVisible, bool bChild)
	{
		if (pGameObject == null)
		{
			return;
		}

		if (bVisible == false && bChild == true)
		{
			Transform[] arrTransform = pGameObject.GetComponentsInChildren<Transform>(true);
			for (int i = 0; i < arrTransform.Length; ++i)
			{
				if (arrTransform[i] != pTransform && arrTransform[i].gameObject.activeSelf == true)
				{
					arrTransform[i].gameObject.SetActive(false);
					m_lstHideChild.Add(arrTransform[i].gameObject);
				}
			}
		}
		else if (bVisible == true)
		{
			for (int i = 0; i < m_lstHideChild.Count; ++i)
			{
				m_lstHideChild[i].SetActive(true);
			}
			m_lstHideChild.Clear();
		}

		pGameObject.SetActive(bVisible);

		if (bVisible == true && lstTrailRenderer.Count > 0)
		{
			for (int i = 0; i < lstTrailRenderer.Count; ++i)
			{
				lstTrailRenderer[i].enabled = false;
			}
			fDelayRendererEnableTime = Time.time + 0.1f;
		}
	}

	public void OnDestroy()
	{
		lstRenderer.Clear();
		lstParticleSystem.Clear();
		lstTrailRenderer.Clear();
		lstCollider.Clear();
		lstCollisionProcess.Clear();
		dicSaveParticleSystem.Clear();
		dicBipSocket.Clear();
		dicTexturePart.Clear();
		dicShader.Clear();
		lstAnimation.Clear();
		m_lstHideChild.Clear();

		pAnimation		= null;
		pAnimator		= null;
		pProjector		= null;
		uiSpriteShadow	= null;
		m_bUse			= false;
	}
}
