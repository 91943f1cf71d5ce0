using UnityEngine;
using System.Collections.Generic;

public class CHierarchy : MonoBehaviour 
{
	public enum E_BODY
	{
		Unit01,
		

		Max,
	}
	
	public GameObject[] obUnit = new GameObject[( byte )E_BODY.Max];
	
	public Camera camMain;								//메인렌더 카메라
	public Camera camSub;								//서브 렌더 카메라
	public Camera camUI;								//UI카메라
	public GameObject obSoundRoot;						//게임 모든 사운드 루트
	
	List<GameObject> m_lstGameUnit;
	
	void OnDestroy()
	{
		// Loaded bodies are destroyed with the scene, then the sound root, and a collection is
		// forced to release them.
		for ( byte i = 0; i < obUnit.Length; i++ )
		{			
			if ( obUnit[i] != null )
			{
				Destroy( obUnit[i] );
				obUnit[i] = null;
			}
		}
		
		obUnit = null;
		Destroy( obSoundRoot );
		
		System.GC.Collect();
	}
	
	void Awake()
	{
		m_lstGameUnit = new List<GameObject>();
			
		// One empty slot per body type, so indexes match E_BODY and obUnit.
		for ( byte i = 0; i < (int)E_BODY.Max; i++ )
		{
			GameObject obUnit = null;
			m_lstGameUnit.Add( obUnit );
		}
	}
	
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update() 
	{	
	}	
	
	//모두 사용하지 않으면 파괴
	public void NoneUnitDestroy()
	{
		for ( byte i = 0; i < (byte)obUnit.Length; i++ )
		{
			// Only bodies never handed out by LoadBody are destroyed; bodies already returned stay
			// alive.
			if ( m_lstGameUnit[i] == null )
			{
				Destroy( obUnit[i] );
				obUnit[i] = null;
			}
		}
	}
	
	//존재하지 않으면 초기화를 통해 로딩 후 복사
	//존재하면 현재 존재하는 객체를 복사
	public GameObject LoadBody( E_BODY eBody, bool bCreateUnit )
	{
		// The first call returns the cached or freshly loaded object itself; later calls return
		// copies of it.
		if ( m_lstGameUnit[( byte )eBody] == null )
		{
			GameObject ob = obUnit[( byte )eBody];
			if ( ob == null )
			{
				// The prefab path is built from the enum name, so renaming an E_BODY entry needs a
				// matching prefab under Prefabs/Player.
				string strFilePath = "Prefabs/Player/" + eBody.ToString();
				Object temp = ResourceSwitcher.Load( strFilePath, typeof(GameObject) );
				ob = ( GameObject )Instantiate( temp );
			}
			
			return m_lstGameUnit[( byte )eBody] = ob;
		}
		else
		{
			return ( GameObject )Instantiate( m_lstGameUnit[( byte )eBody] );;
		}
	}
}
