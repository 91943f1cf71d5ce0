/// <summary>
/// One tutorial step of demong_tutorial_table.
/// </summary>
public struct stTutorial
{
	public int iIndex;
	public string strScene;
	public CChildUI.EChildID eChild;
	public string strPrefab;
	public int iLineIndex;
	public eTutorialEvent eEvent;
	public string strRoot;
	public string strButton;
}
