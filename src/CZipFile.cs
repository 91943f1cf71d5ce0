/*
 * Wraps SharpZipLib to pack one file into a password-protected archive and to extract an archive.
 * Every path is built by concatenating strFilePath with one of the name properties. The properties
 * must be set before either method runs, and strFilePath needs its trailing separator because
 * nothing inserts one. ZipFile logs any exception through CDefine.DebugLog and returns, while
 * UnZipFile lets exceptions propagate to the caller.
 */
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using System.IO;

public class CZipFile {
	bool m_bExistFile = false;
	string m_strZipFileName;
	string m_strUnZipFileName;
	string m_strPassWord;
	string m_strFileName;
	string m_strFilePath;
	void Start () {
	}
	
	void Update () {
	}
	public void ZipFile()
	{
		
		try
		{
			using ( ZipOutputStream s = new ZipOutputStream(File.Create(m_strFilePath + m_strZipFileName )))
			{
				s.Password = m_strPassWord;
				// Level 9 is SharpZipLib's highest compression setting.
				s.SetLevel(9);
				
				byte[] buffer = new byte[4096];
				
				// Only the bare file name becomes the entry name, so extraction recreates no
				// directories for it.
				ZipEntry entry = new ZipEntry(Path.GetFileName(m_strFilePath + m_strFileName));
				entry.DateTime = System.DateTime.Now;
				s.PutNextEntry(entry);
				
				using (FileStream fs = File.OpenRead(m_strFilePath + m_strFileName ))
				{
					int read;
						
					do
					{
						// The loop ends after a read of 0, which writes nothing, so the whole file
						// is copied.
						read = fs.Read( buffer, 0, buffer.Length);
						s.Write( buffer, 0, read);
					}
					while (read > 0);
				} // END using
				
				s.Finish();
				s.Close();
			}
		}
		catch( System.Exception err)
		{
			CDefine.DebugLog(err.Message);
		} // END try
	} // END ZipFile
	
	public void UnZipFile()
	{
		using( ZipInputStream s = new ZipInputStream(File.OpenRead( m_strFilePath + m_strUnZipFileName )))
		{
			s.Password = m_strPassWord;
			ZipEntry theEntry;		
			while ((theEntry = s.GetNextEntry()) != null) 
			{
				// Entries whose resolved path falls outside strFilePath are skipped, not
				// extracted.
				if (!IsInsideFilePath(theEntry.Name))
				{
					continue;
				} // END if
				
				string directoryName = Path.GetDirectoryName(theEntry.Name);
				string fileName      = Path.GetFileName(theEntry.Name);
				
				if (directoryName.Length > 0) 
				{
					Directory.CreateDirectory(m_strFilePath + directoryName);
				} // END if
				
				// A directory entry has an empty file name, so for it only the directory is
				// created.
				if (fileName != string.Empty) 
				{
					using (FileStream streamWriter = File.Create(m_strFilePath + theEntry.Name ))
					{
						
						int size = 2048;
						byte[] data = new byte[2048];
						while (true) 
						{
							size = s.Read(data, 0, data.Length);
							if (size > 0) 
							{
								streamWriter.Write(data, 0, size);
							}
							else
							{
								break;
							} // END if
							
						} // END while
						
						streamWriter.Close();
						
					} // END using
				} // END if
			}
		} // END using
	} // END UnZipFile

	private bool IsInsideFilePath(string entryName)
	{
		// Appending "_" makes GetDirectoryName return the folder itself when strFilePath ends with
		// a separator; for "data/", the full path of "data/_" yields the data folder.
		string baseDir = Path.GetDirectoryName(Path.GetFullPath(m_strFilePath + "_"));
		if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseDir.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
		{
			// The trailing separator keeps a sibling such as data2 from passing the ordinal prefix
			// test against data.
			baseDir += Path.DirectorySeparatorChar;
		} // END if
		string target = Path.GetFullPath(m_strFilePath + entryName);
		return target.StartsWith(baseDir, System.StringComparison.Ordinal);
	}

	// get / set
	public bool bExistFile
	{
		get{ return m_bExistFile; }
		set { m_bExistFile = value; }
	}
	public string strUnZipFileName
	{
		get{ return m_strUnZipFileName; }
		set{ m_strUnZipFileName = value; }
	}
	public string strZipFileName
	{
		get{ return m_strZipFileName; }
		set{ m_strZipFileName = value; }
	}
	public string strPassWord
	{
		get{ return m_strPassWord; }
		set{ m_strPassWord = value; }
	}
	public string strFileName
	{
		get{ return m_strFileName; }
		set{ m_strFileName = value; }
	}
	public string strFilePath
	{
		get{ return m_strFilePath; }
		set{ m_strFilePath = value; }
	}
}
