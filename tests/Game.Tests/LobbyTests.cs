using System;
using System.IO;
using System.Reflection;
using Xunit;
using Xunit.Abstractions;

public class LobbyTests
{
	readonly ITestOutputHelper m_out;
	public LobbyTests(ITestOutputHelper o) { m_out = o; }

	[Fact]
	public void Probe()
	{
		HostRun run = new HostRun();
		string s = run.Start("Title", "frames 60", "click Btt_title_start", "frames 100", "wait 40",
			(Action<HostRun>)(r =>
			{
				object main = HostRun.Get(r.Type("CSingletonMono`1").MakeGenericType(r.Type("CMainUI")), "Instance");
				Type el = r.Type("UnityEngine.EngineLoop");
				m_out.WriteLine("live=" + ((System.Collections.IList)HostRun.Get(el, "s_lstLive")).Count + " co=" + ((System.Collections.IList)HostRun.Get(el, "s_lstCoroutines")).Count);
				var dic = new System.Collections.Generic.Dictionary<string,int>();
				foreach (object go in (System.Collections.IList)HostRun.Get(el, "s_lstLive")) { string n = (string)HostRun.Get(go, "name"); dic[n] = dic.TryGetValue(n, out int c) ? c + 1 : 1; }
				foreach (var kv in dic) if (kv.Value > 3) m_out.WriteLine(kv.Key + " x" + kv.Value);
				m_out.WriteLine("loadUI=" + HostRun.Get(main, "m_bLoadUI") + " packet=" + HostRun.Get(main, "m_bPacketEnter"));
				System.Collections.IList units = (System.Collections.IList)HostRun.Get(main, "m_lstUnit");
				m_out.WriteLine("units=" + units.Count);
				m_out.WriteLine("popups=" + HostRun.Call(main, "PopupUICount") + " week=" + HostRun.Get(r.Singleton("CGlobalUI"), "bLoginWeekComment"));
				object ev = HostRun.Call(r.Singleton("CClient"), "Control", Enum.Parse(r.Type("CControl+EControlID"), "CI_EVENT_CONTROL"));
				m_out.WriteLine("sel=" + HostRun.Get(ev, "m_iSelectComment") + " late=" + HostRun.Get(ev, "m_iLatelyComment"));
				if (units.Count > 0)
					m_out.WriteLine("anim=" + HostRun.Get(units[0], "bAnimatorLoaded") + " ctrl=" + HostRun.Get(units[0], "pAnimatorController"));
			}), "quit");
		m_out.WriteLine(s);
	}
}
