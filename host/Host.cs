// The start: does the Unity player's part. Packs the tables, sets the paths, loads the first scene, runs frames
// and reads script commands (see Run) from --script FILE or standard input.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Host
{
	// host [--scene NAME] [--data DIR] [--script FILE]; exits 0 at quit or the end of the input.
	public static int Main(string[] args)
	{
		string strScene = "Patch", strScript = null;
		string strData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-host");
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--scene")
				strScene = args[i + 1];
			else if (args[i] == "--data")
				strData = Path.GetFullPath(args[i + 1]);
			else if (args[i] == "--script")
				strScript = args[i + 1];
			else
			{
				Console.WriteLine("usage: host [--scene NAME] [--data DIR] [--script FILE]");
				return 2;
			}
		}
		EngineLoop.Init(null, Path.Combine(strData, "StreamingAssets"), strData);
		Tables.Pack(Path.Combine(EngineLoop.AssetsPath, "Tables"), Application.streamingAssetsPath);
		// A later scene is entered behind the start-up, as a player reaches it: Title loads the tables
		// and the save first.
		if (strScene != "Patch" && strScene != "Title" && EngineLoop.LoadScene("Title"))
		{
			for (int i = 0; i < 3000 && !CSingleton<CClient>.Instance.IsFileLoadComplete(); ++i)
				EngineLoop.Frame();
			CUI pTitle = (CUI)UnityEngine.Object.FindObjectOfType(typeof(CUI));
			pTitle.StartCoroutine(pTitle.LoadScene(strScene));
			for (int i = 0; i < 300 && EngineLoop.SceneName == "Title"; ++i)
				EngineLoop.Frame();
		}
		else
			EngineLoop.LoadScene(strScene);
		if (strScript == null)
			Run(Console.In);
		else
			using (TextReader input = File.OpenText(strScript))
				Run(input);
		return 0;
	}

	// One command a line: frames N | wait SECONDS | sleep SECONDS | click NAME | press NAME | release NAME | stick NAME X Y | key CODE |
	// axis NAME VALUE | joystick [NAME] | labels [TEXT] | scene | type NAME TEXT | coupon [CODE] | offer [CAMPAIGN QUANTITY] |
	// install PACKAGE | away | quit.  '#' starts a comment.
	public static void Run(TextReader input)
	{
		string strLine;
		while (!EngineLoop.QuitRequested && (strLine = input.ReadLine()) != null)
		{
			strLine = strLine.Trim();
			if (strLine.Length == 0 || strLine[0] == '#')
				continue;
			int iSpace = strLine.IndexOf(' ');
			string strCmd = iSpace < 0 ? strLine : strLine.Substring(0, iSpace);
			string strArg = iSpace < 0 ? "" : strLine.Substring(iSpace + 1).Trim();
			switch (strCmd)
			{
			case "frames":
				Frames(int.Parse(strArg, CultureInfo.InvariantCulture));
				break;
			case "wait":
				Frames((int)Math.Ceiling(float.Parse(strArg, CultureInfo.InvariantCulture) / EngineLoop.FIXED_STEP - 1e-4));
				break;
			case "sleep":
				// The player's own time, in wall-clock seconds with no frame run (reading a tutorial page,
				// which closes only once it has been up over a second of the wall clock).
				System.Threading.Thread.Sleep((int)(float.Parse(strArg, CultureInfo.InvariantCulture) * 1000));
				break;
			case "click":
				Send(strArg, "OnClick", null);
				break;
			case "press":
				Send(strArg, "OnPress", true);
				break;
			case "release":
				Send(strArg, "OnPress", false);
				break;
			case "key":
				EngineLoop.PressKey(strArg);
				break;
			case "stick":
				// The player's finger on the on-screen stick NAME, dragged to X Y (-1..1 each); release NAME lets go.
				string[] arrStick = strArg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				GameObject goStick = GameObject.Find(arrStick[0]);
				if (goStick == null || goStick.GetComponent<UIJoystick>() == null)
					Console.WriteLine("host: no active stick " + arrStick[0]);
				else
					goStick.GetComponent<UIJoystick>().SetTouch(new Vector2(float.Parse(arrStick[1], CultureInfo.InvariantCulture), float.Parse(arrStick[2], CultureInfo.InvariantCulture)), 1);
				break;
			case "axis":
				int iLast = strArg.LastIndexOf(' ');
				EngineLoop.SetAxis(strArg.Substring(0, iLast).Trim(), float.Parse(strArg.Substring(iLast + 1), CultureInfo.InvariantCulture));
				break;
			case "joystick":
				// The player plugs in a gamepad of that name (no name: unplugs it).
				EngineLoop.SetJoystickNames(strArg);
				break;
			case "labels":
				foreach (UILabel label in (UILabel[])UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
				{
					string strText = label.text ?? "";
					if (strText.Contains(strArg) || label.name.Contains(strArg))
						Console.WriteLine(label.name + "=" + strText.Replace("\n", "\\n"));
				}
				break;
			case "scene":
				Console.WriteLine("scene=" + EngineLoop.SceneName);
				break;
			case "type":
				// The player's typing into the NGUI input whose label is NAME: type NAME TEXT.
				int iName = (strArg + " ").IndexOf(' ');
				GameObject goLabel = GameObject.Find(strArg.Substring(0, iName));
				if (goLabel == null || goLabel.GetComponent<UILabel>() == null)
					Console.WriteLine("host: no active label " + strArg.Substring(0, iName));
				else
					goLabel.GetComponent<UILabel>().text = strArg.Substring(Math.Min(iName + 1, strArg.Length));
				break;
			case "coupon":
				// The player's entry in the Igaworks coupon dialog.
				IgaworksUnityPluginAOS.Coupon.EnterCoupon(strArg);
				break;
			case "offer":
				// The player in the Adpopcorn offerwall: offer CAMPAIGN QUANTITY completes that offer and returns
				// to the game; offer alone closes the offerwall.
				int iQuantity = (strArg + " ").IndexOf(' ');
				IgaworksUnityPluginAOS.Adpopcorn.CompleteOffer(strArg.Substring(0, iQuantity), strArg.Substring(Math.Min(iQuantity + 1, strArg.Length)).Trim());
				break;
			case "install":
				// The player leaves the game for the store, installs that app and comes back.
				EngineLoop.ApplicationPause(true);
				AndroidManager.lstInstalledPackage.Add(strArg);
				EngineLoop.ApplicationPause(false);
				break;
			case "away":
				// The player leaves the game for another app (the store a link opened) and comes back.
				EngineLoop.ApplicationPause(true);
				EngineLoop.ApplicationPause(false);
				break;
			case "quit":
				return;
			default:
				Console.WriteLine("host: unknown command " + strCmd);
				break;
			}
		}
	}

	static void Frames(int iCount)
	{
		for (int i = 0; i < iCount && !EngineLoop.QuitRequested; ++i)
			EngineLoop.Frame();
	}

	// The NGUI click/press: the message goes to the live active object of that name (or path).
	// A disabled UIButton gets nothing, as NGUI turns its collider off.
	static void Send(string strName, string strMethod, object pValue)
	{
		GameObject go = GameObject.Find(strName);
		if (go == null)
			Console.WriteLine("host: no active object " + strName);
		else if (go.GetComponent<UIButton>() != null && go.GetComponent<UIButton>().isEnabled == false)
			Console.WriteLine("host: " + strName + " is disabled");
		else
			go.SendMessage(strMethod, pValue);
	}
}
