using System;
using System.Threading;
using Xunit;
public class ScratchBootTests
{
	[Fact]
	public void Stage()
	{
		HostRun run = new HostRun("/tmp/boot_scratch");
		Action<HostRun> w = r => Thread.Sleep(2100);
		string s = run.Start("Title", "frames 60", "click Btt_title_start", "frames 100", w, "click Btt_tutorial", "frames 2", w, "click Btt_tutorial", "frames 2",
			"click Btt_select_mission", "frames 10", "labels", "click Btt_mission0_10", "frames 10", "scene", "frames 100", "scene", "frames 200", "scene", "labels", "quit");
		System.IO.File.WriteAllText("/tmp/boot_scratch.txt", s);
	}
}
