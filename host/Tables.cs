// The host's packing of the data tables: Assets/Tables/<name>.xml goes to the streaming assets folder under the
// file name its reader opens, encrypted with CEncryptor and the key that reader passes (its prefix + name).
using System;
using System.Collections.Generic;
using System.IO;

public static class Tables
{
	// name (the xml's file name without extension) -> (file under streamingAssetsPath, key prefix), from the readers.
	static readonly Dictionary<string, (string strTarget, string strPrefix)> s_dicReaders = new Dictionary<string, (string, string)>
	{
		{ "language_table", ("language_table.lkt", "calmetro") },                          // CLanguageControl
		{ "demong_shop_table", ("demong_shop_table.lkt", "TABLE_KEY_PLACEHOLDER") },       // CShopControl
		{ "stage_table", ("Map/stage_table.lkt", "TABLE_PASSWORD_PLACEHOLDER") },          // CMapControl
		{ "monster_table", ("monster_table.lkt", "TABLE_SALT_PLACEHOLDER") },              // CCardControl
		{ "demong_player_table", ("demong_player_table.lkt", "<RESOURCE_PASSWORD>") },     // CCharacterControl
		{ "demong_skill_table", ("demong_skill_table.lkt", "<DECRYPTION_KEY_PREFIX>") },   // CSkillControl
		{ "domong_dropitem_table", ("domong_dropitem_table.lkt", "calmetro") },            // CItemControl
		{ "missile_table", ("missile_table.lkt", "calmetro") },                            // CMissileManager
		{ "boss_apper", ("boss_apper.valtefen", "calmetro") },                             // CCameraManager
		{ "anim_table", ("anim_table.lkt", "TABLE_KEY_PLACEHOLDER") },                     // CVisualControl
		{ "sound_table", ("sound_table.lkt", "YOUR_KEY_PREFIX") },                         // CSoundControl
		{ "comment", ("comment.lkt", "ENCRYPTION_KEY_PLACEHOLDER") },                      // CEventControl
		{ "achieve_table", ("achieve_table.lkt", "DECRYPT_KEY_PREFIX") },                  // CAchieveControl
		{ "loading_text", ("loading_text.lkt", "calmetro") },                              // CLoadingControl
		{ "demong_tutorial_table", ("demong_tutorial_table.lkt", "calmetro") },            // CTutorialControl
		{ "demong_arrow_num_table", ("demong_arrow_num_table.lkt", "TABLE_KEY_PLACEHOLDER") }, // CUnitControl
		{ "randomTable", ("randomTable.lkt", "ENCRYPTION_KEY_PLACEHOLDER") },              // CRandomTable
		{ "ForbiddenNames", ("ForbiddenNames.lkt", "DECRYPTION_KEY_PREFIX") },             // CTableForbiddenNames
		{ "VersionPath", ("VersionPath.lkt", "ENCRYPTION_KEY_PLACEHOLDER") },              // ResourceSwitcher
	};

	public static void Pack(string strTablesDir, string strStreamingDir)
	{
		Directory.CreateDirectory(strStreamingDir);
		if (!Directory.Exists(strTablesDir))
			return;
		foreach (string strXml in Directory.GetFiles(strTablesDir, "*.xml", SearchOption.AllDirectories))
		{
			string strName = Path.GetFileNameWithoutExtension(strXml);
			(string strTarget, string strPrefix) reader;
			// CMapManager: each stage's map file "Map/<name>", with the stage table's key.
			if (Path.GetFileName(Path.GetDirectoryName(strXml)) == "Map" && !s_dicReaders.ContainsKey(strName))
				reader = ("Map/" + strName + ".lkt", "TABLE_PASSWORD_PLACEHOLDER");
			else if (!s_dicReaders.TryGetValue(strName, out reader))
			{
				Console.WriteLine("host: no reader known for " + Path.GetRelativePath(strTablesDir, strXml) + "; not packed");
				continue;
			}
			string strDst = Path.Combine(strStreamingDir, reader.strTarget);
			Directory.CreateDirectory(Path.GetDirectoryName(strDst));
			CEncryptor.EncryptFileToFile(strXml, strDst, reader.strPrefix + Path.GetFileNameWithoutExtension(strDst));
		}
	}
}
