// Stand-in of the game's web server (the log/*.php and coupon.php endpoints the code posts to).
// Usage: dotnet run --project stubs/GameServer -- [--port 5080] [--coupons FILE]
// The coupons file has one issued coupon a line: "<user> <quantity>", where <user> is the posted
// `user` field (the encrypted device id the server prints) or * for any user. Each is used once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

public static class GameServer
{
	static string m_strCouponFile = "coupons.txt";

	public static void Main(string[] args)
	{
		int iPort = 5080;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--port") iPort = int.Parse(args[i + 1]);
			if (args[i] == "--coupons") m_strCouponFile = args[i + 1];
		}
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + iPort + "/");
		listener.Start();
		Console.WriteLine("GameServer listening on http://127.0.0.1:" + iPort + "/");
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string strBody = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
			Dictionary<string, string> dicField = ParseForm(strBody);
			string strPath = context.Request.Url.AbsolutePath;
			string strAnswer = "";
			Console.WriteLine(strPath + " " + string.Join(" ", FormatFields(dicField)));
			if (strPath.EndsWith("/coupon.php"))
			{
				string strUser;
				dicField.TryGetValue("user", out strUser);
				int iQuantity = UseCoupon(strUser ?? "");
				strAnswer = iQuantity > 0 ? "{\"result\":\"true\",\"quantity\":\"" + iQuantity + "\"}" : "{\"result\":\"false\"}";
			}
			else if (!strPath.EndsWith("/lvl.php") && !strPath.EndsWith("/logger.php"))
			{
				context.Response.StatusCode = 404;
			}
			byte[] arrAnswer = Encoding.UTF8.GetBytes(strAnswer);
			context.Response.OutputStream.Write(arrAnswer, 0, arrAnswer.Length);
			context.Response.Close();
		}
	}

	static Dictionary<string, string> ParseForm(string strBody)
	{
		Dictionary<string, string> dicField = new Dictionary<string, string>();
		foreach (string strPair in strBody.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] arrPair = strPair.Split('=', 2);
			dicField[WebUtility.UrlDecode(arrPair[0])] = arrPair.Length > 1 ? WebUtility.UrlDecode(arrPair[1]) : "";
		}
		return dicField;
	}

	static IEnumerable<string> FormatFields(Dictionary<string, string> dicField)
	{
		foreach (KeyValuePair<string, string> pair in dicField)
			yield return pair.Key + "=" + pair.Value;
	}

	// Takes the first coupon issued to this user (or to *) out of the file and returns its quantity; 0 when none.
	static int UseCoupon(string strUser)
	{
		if (!File.Exists(m_strCouponFile)) return 0;
		List<string> lstLine = new List<string>(File.ReadAllLines(m_strCouponFile));
		for (int i = 0; i < lstLine.Count; i++)
		{
			string[] arrPart = lstLine[i].Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (arrPart.Length == 2 && (arrPart[0] == strUser || arrPart[0] == "*"))
			{
				lstLine.RemoveAt(i);
				File.WriteAllLines(m_strCouponFile, lstLine);
				return int.Parse(arrPart[1]);
			}
		}
		return 0;
	}
}
