using System;
using System.IO;
using System.Text;
using Xunit;

public class CEncryptorTests
{
	[Fact]
	public void TableFileRoundTripsWithItsReadersKeyAndFailsWithAnother()
	{
		string dir = Path.Combine(Path.GetTempPath(), "enc" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string src = Path.Combine(dir, "language_table.xml");
		string dst = Path.Combine(dir, "language_table");
		string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><root><row index=\"1\" kor=\"이름 없음\" eng=\"No name\"/></root>";
		// Written with no BOM, so the decrypted bytes decode to exactly the xml string.
		File.WriteAllText(src, xml, new UTF8Encoding(false));

		CEncryptor.EncryptFileToFile(src, dst, "calmetrolanguage_table");

		Assert.Equal(xml, Encoding.UTF8.GetString(CEncryptor.DecryptFileToByte(dst, "calmetrolanguage_table")));
		// Another key must throw, not hand back wrong bytes.
		Assert.ThrowsAny<Exception>(() => CEncryptor.DecryptFileToByte(dst, "other_table"));
		Directory.Delete(dir, true);
	}
}
