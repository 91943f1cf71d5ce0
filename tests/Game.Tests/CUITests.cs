using System;
using Xunit;

// The missing part of CUI (src/CUI.Effects.cs): effects end at their end values after their duration.
public class CUITests
{
	[Fact]
	public void FadeAndMovingEffectsReachTheirEndValuesAfterTheirDuration()
	{
		HostRun run = new HostRun();
		object pUI = null, pStart = null, pLabel = null;
		Action<HostRun> pAdd = r =>
		{
			pUI = HostRun.Call(r.Type("UnityEngine.Object"), "FindObjectOfType", r.Type("CMainUI"));
			// Read before the effects are added, so it is the position they move from.
			pStart = HostRun.Call(pUI, "GetLocalPosition", "txt_player_name");
			object eTop = Enum.Parse(r.Type("CUI+E_MOVING_UI_POSITION"), "E_TOP_CENTER");
			HostRun.Call(pUI, "AddMovingUI", "txt_player_name", 0f, 1f, eTop, 40f, false, false);
			HostRun.Call(pUI, "AddFadeUI", "txt_player_name", 0f, 0.5f, false, false);
			pLabel = HostRun.Call(pUI, "GetUI", "txt_player_name");
		};
		object pMid = null, pEnd = null, fAlpha = null;
		run.Start("Main", "frames 30", pAdd, "frames 15", (Action<HostRun>)(r => pMid = HostRun.Call(pUI, "GetLocalPosition", "txt_player_name")),
			"frames 20", (Action<HostRun>)(r =>
			{
				pEnd = HostRun.Call(pUI, "GetLocalPosition", "txt_player_name");
				fAlpha = HostRun.Get(HostRun.Call(pLabel, "GetComponent", r.Type("UILabel")), "alpha");
			}), "quit");

		float fStartY = (float)HostRun.Get(pStart, "y");
		float fMidY = (float)HostRun.Get(pMid, "y");
		// 15 frames in, the move is under way: at least 1 past the start and at least 1 short of
		// the 40 it travels.
		Assert.InRange(fMidY, fStartY + 1f, fStartY + 39f);
		// 35 frames in, both effects are over: the label is 40 higher in y and its alpha is 0.
		Assert.Equal(fStartY + 40f, (float)HostRun.Get(pEnd, "y"), 3);
		Assert.Equal(0f, (float)fAlpha, 3);
	}
}
