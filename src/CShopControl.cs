/*
 * Loads the encrypted shop table once and answers lookups into it. LoadFromFile decrypts
 * demong_shop_table.lkt from the streaming assets folder, parses it as XML and passes it to
 * LoadShopTable. LoadShopTable fills one dictionary per shop section keyed by index, a per-part
 * list of gold costs, and a coupon table. The getters read those tables by index or by sku code
 * and return a fresh empty stShopPrice when nothing matches. The Change methods patch the name,
 * caption and price strings of entries found by sku, and stShopPrice keeps most of its numbers
 * offset by CDefine constants behind properties.
 */
using System.IO;
using System.Globalization;
using System.Xml;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Describes one gacha reward. The static helpers map reward kinds that name an equipment slot onto
/// e_ItemPart.
/// </summary>
[System.Serializable]
public struct stGachaElement
{
    /// <summary>
    /// The eight entries from weapon to earring are the ones IsPartType accepts and GetItemPart
    /// converts; every other entry is a non-equipment reward.
    /// </summary>
    public enum e_GachaRewardType
    {
        life,
        expPercent,
        exp,
        goldPercent,
        gold,
        cash,
        equipItem,
        rune,
        presentPoint,
        bluePrint,
        couponNormal,
        couponPremium,
        material,
        costumeWeapon,
        costumeArmor,
        weapon,
        armor,
        helm,
        glove,
        shoes,
        necklace,
        ring,
        earring,
        couponCustom
    }

    public enum e_GachaItemType
    {
        itempack_all,
        itempack_bow,
        itempack_armor
    }
    
    public float fValue;
    public int iPriceGold;
    /// <summary>
    /// In a default-constructed struct this dictionary is null, so it has to be assigned before any
    /// use.
    /// </summary>
    public Dictionary<string, float> dicValue;

    /// <summary>
    /// Returns true only for the eight slot kinds weapon, armor, helm, glove, shoes, necklace, ring
    /// and earring; for example, gold gives false.
    /// </summary>
    public static bool IsPartType(e_GachaRewardType eGachaRewardType)
    {
        if (e_GachaRewardType.weapon == eGachaRewardType
            || e_GachaRewardType.armor == eGachaRewardType
            || e_GachaRewardType.helm == eGachaRewardType
            || e_GachaRewardType.glove == eGachaRewardType
            || e_GachaRewardType.shoes == eGachaRewardType
            || e_GachaRewardType.necklace == eGachaRewardType
            || e_GachaRewardType.ring == eGachaRewardType
            || e_GachaRewardType.earring == eGachaRewardType)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Any kind that is not a slot falls to the default and returns weapon. Gold therefore gives
    /// the same answer as weapon, and only IsPartType can tell the two cases apart.
    /// </summary>
    public static e_ItemPart GetItemPart(e_GachaRewardType eGachaRewardType)
    {
        switch (eGachaRewardType)
        {
            case stGachaElement.e_GachaRewardType.weapon:
                return e_ItemPart.weapon;
            case stGachaElement.e_GachaRewardType.armor:
                return e_ItemPart.armor;
            case stGachaElement.e_GachaRewardType.helm:
                return e_ItemPart.helm;
            case stGachaElement.e_GachaRewardType.glove:
                return e_ItemPart.glove;
            case stGachaElement.e_GachaRewardType.shoes:
                return e_ItemPart.shoes;
            case stGachaElement.e_GachaRewardType.necklace:
                return e_ItemPart.necklace;
            case stGachaElement.e_GachaRewardType.ring:
                return e_ItemPart.ring;
            case stGachaElement.e_GachaRewardType.earring:
                return e_ItemPart.earring;
            default:
                return e_ItemPart.weapon;
        }
    }
}

/// <summary>
/// One row of the shop table. It is a class, so every holder of an instance shares the same object,
/// and edits made through ChangeShopPrice show up for anyone holding it.
/// </summary>
public class stShopPrice
{
    public enum e_EtcType
	{
		system	= 0,
		character = 1,
		skin = 2,
	}

    public int iIndex;                      
    public int iCharacter;                  //? 어떤 캐릭터에 대한 상품인가.
    public e_EtcType eEtcType;
    public string strName;                  
    public string strCaption;
    public string strItemPackSprite;

    /// <summary>
    /// Each numeric property below follows the same pattern. The backing field holds the value plus
    /// CDefine.ANTI_CHEAT_I, and the getter subtracts it again: setting 100 stores ANTI_CHEAT_I +
    /// 100 and reading gives 100. A fresh instance starts at the offset alone, so it reads 0.
    /// </summary>
    private int m_iCount = CDefine.ANTI_CHEAT_I;
    public int iCount
    {
        get { return m_iCount - CDefine.ANTI_CHEAT_I; }
        set { m_iCount = CDefine.ANTI_CHEAT_I + value; }
    }
    private int m_iBonus = CDefine.ANTI_CHEAT_I;
    public int iBonus
    {
        get { return m_iBonus - CDefine.ANTI_CHEAT_I; }
        set { m_iBonus = CDefine.ANTI_CHEAT_I + value; }
    }
    private int m_iBonusNaver = CDefine.ANTI_CHEAT_I;
    public int iBonusNaver
    {
        get { return m_iBonusNaver - CDefine.ANTI_CHEAT_I; }
        set { m_iBonusNaver = CDefine.ANTI_CHEAT_I + value;}
    }
    private int m_iPresentPoint = CDefine.ANTI_CHEAT_I;
    public int iPresentPoint
    {
        get { return m_iPresentPoint - CDefine.ANTI_CHEAT_I; }
        set { m_iPresentPoint = CDefine.ANTI_CHEAT_I + value;}
    }
    private int m_iPricePoint = CDefine.ANTI_CHEAT_I;
    public int iPricePoint
    {
        get { return m_iPricePoint - CDefine.ANTI_CHEAT_I; }
        set { m_iPricePoint = CDefine.ANTI_CHEAT_I + value; }
    }
    private int m_iPriceGold = CDefine.ANTI_CHEAT_I;
    public int iPriceGold
    {
        get { return m_iPriceGold - CDefine.ANTI_CHEAT_I; }
        set { m_iPriceGold = CDefine.ANTI_CHEAT_I + value;}
    }
    private int m_iPriceCash = CDefine.ANTI_CHEAT_I;
    public int iPriceCash
    {
        get { return m_iPriceCash - CDefine.ANTI_CHEAT_I; }
        set { m_iPriceCash = CDefine.ANTI_CHEAT_I + value;}
    }
    public e_EventType eItemEvent;
    private int m_iSalePoint = CDefine.ANTI_CHEAT_I;
    public int iSalePoint
    {
        get { return m_iSalePoint - CDefine.ANTI_CHEAT_I; }
        set { m_iSalePoint = CDefine.ANTI_CHEAT_I + value; }
    }
    private int m_iSaleGold = CDefine.ANTI_CHEAT_I;
    public int iSaleGold
    {
        get { return m_iSaleGold - CDefine.ANTI_CHEAT_I; }
        set { m_iSaleGold = CDefine.ANTI_CHEAT_I + value; }
    }
    private int m_iSaleCash = CDefine.ANTI_CHEAT_I;
    public int iSaleCash
    {
        get { return m_iSaleCash - CDefine.ANTI_CHEAT_I; }
        set { m_iSaleCash = CDefine.ANTI_CHEAT_I + value; }
    }
    /// <summary>
    /// This field is public. Reading it directly skips the character replacement that the
    /// strPriceMoney property applies.
    /// </summary>
    public string m_strPriceMoney;
    /// <summary>
    /// Null or empty reads back as string.Empty. Otherwise every backslash is turned into '￦', so a
    /// stored "\1,100" reads as "￦1,100". The setter stores the value unchanged.
    /// </summary>
    public string strPriceMoney
	{
		get
		{
			if( string.IsNullOrEmpty( m_strPriceMoney))
			{
				return string.Empty;
			}
			return m_strPriceMoney.Replace( '\\', '￦');
		}
		set
		{
			m_strPriceMoney = value;
		}
	}
	
    public string strPriceCode;             //! 결제 코드
    public string strSkuCode;
    public string strIcon;
    public string strOption;
    public short sMaxLevel;
    /// <summary>
    /// These float values use the same offset scheme as the int properties, with
    /// CDefine.ANTI_CHEAT_F as the offset.
    /// </summary>
    private float m_fValue1 = CDefine.ANTI_CHEAT_F;
    public float fValue1
    {
        get { return m_fValue1 - CDefine.ANTI_CHEAT_F; }
        set { m_fValue1 = CDefine.ANTI_CHEAT_F + value; }
    }
    private float m_fValue2 = CDefine.ANTI_CHEAT_F;
    public float fValue2
    {
        get { return m_fValue2 - CDefine.ANTI_CHEAT_F; }
        set { m_fValue2 = CDefine.ANTI_CHEAT_F + value; }
    }

    public int iCodeName;
    public int iCodeCaption;
    public int iCodeOption;
}
/// <summary>
/// Owns the parsed shop data. Nothing is refreshed in Update, so the tables change only through
/// LoadFromFile and the Change methods.
/// </summary>
public class CShopControl : CControl
{
    /// <summary>
    /// One table per XML section (life, gold, cash, gacha, etc). Each is keyed by the row's index
    /// attribute, so a section cannot hold two rows with the same index.
    /// </summary>
    private Dictionary<int, stShopPrice> m_dicShopLife     = new Dictionary<int, stShopPrice>();
    private Dictionary<int, stShopPrice> m_dicShopGold     = new Dictionary<int, stShopPrice>();
    private Dictionary<int, stShopPrice> m_dicShopCash     = new Dictionary<int, stShopPrice>();
    private Dictionary<int, stShopPrice> m_dicShopGacha     = new Dictionary<int, stShopPrice>();
    private Dictionary<int, stShopPrice> m_dicShopEtc     = new Dictionary<int, stShopPrice>();
    
    /// <summary>
    /// Maps each part to its gold costs. Position n in a list is the n-th equip_gold row that gave
    /// a value for that part.
    /// </summary>
    private Dictionary<e_ItemPart, List<int>> m_dicEquipGold = new Dictionary<e_ItemPart, List<int>>();

    /// <summary>
    /// Coupon rows from the coupon section, keyed by their index attribute;
    /// GetIgaworksCouponAtQuantity reads it.
    /// </summary>
    private Dictionary<int, stIgaworksCoupon> m_dicIgaworksCoupon = new Dictionary<int, stIgaworksCoupon>();

    /// <summary>
    /// Only weapon, armor, glove, shoes and necklace get lists. The equip_gold loader indexes these
    /// keys directly, so they must exist before loading. GetEquipGold returns 0 for any other part.
    /// </summary>
    public CShopControl( EControlID eControlID, float fUpdateTime) : base( eControlID, fUpdateTime)
	{
        m_dicEquipGold.Add(e_ItemPart.weapon, new List<int>());
        m_dicEquipGold.Add(e_ItemPart.armor, new List<int>());
        m_dicEquipGold.Add(e_ItemPart.glove, new List<int>());
        m_dicEquipGold.Add(e_ItemPart.shoes, new List<int>());
        m_dicEquipGold.Add(e_ItemPart.necklace, new List<int>());
	}
	public override void OnDestroy()
	{
	}
	public override void Init()
	{
	}
    /// <summary>
    /// A coroutine that leaves at once when the base class already reports the load complete.
    /// Otherwise it decrypts the file, parses the XML, fills the tables and marks the load
    /// complete.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
        if (GetLoadFromFileComplete() == true)
        {
            yield break;
        }

        TryLoadFromFile();
        // The table file sits in streaming assets. The same name, without its extension, is also
        // used to build the decryption key.
        string strFilePath = ResourceSwitcher.STREAMING_ASSETS_PATH + "demong_shop_table.lkt";

        string strFile = Path.GetFileNameWithoutExtension(strFilePath);

		XmlDocument			Xmldoc = new XmlDocument();

        // On Android the streaming assets path points inside the package, so the file is fetched
        // through WWW instead of being read from disk.
        if (Application.platform == RuntimePlatform.Android)
        {
            using (WWW wwwUrl = new WWW(strFilePath))
			{
				yield return wwwUrl;
				
				// An error here is only logged. The code then goes on to decrypt whatever bytes
				// the request returned.
				if (wwwUrl.error != null)
				{
					CDefine.DebugLog("error : " + wwwUrl.error.ToString());
				}
				// The key is a fixed prefix followed by the file name without its extension. The
				// decrypted bytes are wrapped in a stream so XmlDocument can read them.
				Stream TitlesXmlStream = new MemoryStream(CEncryptor.DecryptByteToByte(wwwUrl.bytes, "TABLE_KEY_PLACEHOLDER" + Path.GetFileName(strFile)));
				Xmldoc.Load((Stream)TitlesXmlStream);
			}
        }
        else
        {
            // Other platforms read and decrypt the file straight from the path, using the same
            // key.
            Stream TitlesXmlStream = new MemoryStream(CEncryptor.DecryptFileToByte(strFilePath, "TABLE_KEY_PLACEHOLDER" + Path.GetFileName(strFile)));
            Xmldoc.Load((Stream)TitlesXmlStream);
        }
        // Parsing runs before LoadFromFileComplete, so the complete flag is set only after the
        // tables are filled.
        LoadShopTable(Xmldoc);

        LoadFromFileComplete();
    }

    /// <summary>
    /// Walks the root's child elements and routes each one by its element name. Names that match no
    /// case are ignored. A number that does not parse throws, and so does a repeated index within a
    /// section, because Dictionary.Add rejects duplicate keys.
    /// </summary>
    private void LoadShopTable(XmlDocument Xmldoc)
	{
		//?=== 닷넷 xml 형식
		XmlElement xmlRoot = Xmldoc.DocumentElement;
		XmlNodeList xmlNodes = xmlRoot.ChildNodes;

		for( int i = 0; i < xmlNodes.Count; ++i)
		{
			string strXmlNodeName = xmlNodes[i].Name;
			switch( strXmlNodeName)
			{
            // All five price sections share one row format. The inner switch at the end picks the
            // table that receives each row.
            case "gacha":
            case "life":
            case "gold":
            case "cash":
            case "etc":
				{
					XmlNodeList childs = xmlNodes[i].ChildNodes;
					XmlAttributeCollection attributeCollection = null;
					string strTag = string.Empty;

					for( int element = 0; element < childs.Count; ++element)
					{
						attributeCollection = childs[element].Attributes;
						
						// A row with no index, or an empty one, is skipped entirely. Every other
						// attribute is optional, and a missing one leaves the field at its
						// default.
						strTag = "index";
						if (attributeCollection[strTag] == null || attributeCollection[strTag].Value == string.Empty)
						{
							continue;
						}

                        stShopPrice sStruct = new stShopPrice();

						strTag = "index";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iIndex = int.Parse( attributeCollection[strTag].Value);
						}
                        
						strTag = "character";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iCharacter = int.Parse( attributeCollection[strTag].Value);
						}
                        
						// The enum is parsed as a byte, so a value above 255 throws. A number with
						// no matching member is still cast through unchanged.
						strTag = "기타타입";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.eEtcType = (stShopPrice.e_EtcType)byte.Parse( attributeCollection[strTag].Value);
						}
                        
						strTag = "name";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.strName = attributeCollection[strTag].Value;
						}
						
						strTag = "caption";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.strCaption = attributeCollection[strTag].Value;
						}

						strTag = "itempack_sprite";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.strItemPackSprite = attributeCollection[strTag].Value;
						}
                        
						strTag = "count";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							// Assigning through the property stores the value with the offset
							// added, so later reads return the number exactly as written in the
							// table.
							sStruct.iCount = int.Parse( attributeCollection[strTag].Value);
						}
                        
						strTag = "bonus";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iBonus = int.Parse( attributeCollection[strTag].Value);
						}

						strTag = "bonusNaver";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iBonusNaver = int.Parse( attributeCollection[strTag].Value);
						}
                        
						strTag = "presentpoint";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iPresentPoint = int.Parse( attributeCollection[strTag].Value);
						}
						
						strTag = "pricepoint";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iPricePoint = int.Parse( attributeCollection[strTag].Value);
						}
						
						strTag = "pricegold";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iPriceGold = int.Parse( attributeCollection[strTag].Value);
						}
						
						strTag = "pricecash";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iPriceCash = int.Parse( attributeCollection[strTag].Value);
						}
						
						// Like 기타타입, this is read as a byte and cast to e_EventType.
						strTag = "이벤트구분";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.eItemEvent = (e_EventType)byte.Parse( attributeCollection[strTag].Value);
						}
                        
						strTag = "salepricepoint";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iSalePoint = int.Parse( attributeCollection[strTag].Value);
						}
						
						strTag = "salepricegold";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iSaleGold = int.Parse( attributeCollection[strTag].Value);
						}
						
						strTag = "salepricecash";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iSaleCash = int.Parse( attributeCollection[strTag].Value);
						}
                        
						strTag = "codeGoogle";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.strPriceCode = attributeCollection[strTag].Value;
						}
						
						// The raw price string is stored here. The backslash replacement happens
						// only when strPriceMoney is read.
						strTag = "priceGoogle";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.strPriceMoney = attributeCollection[strTag].Value;
						}
						
						strTag = "skuGoogle";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.strSkuCode = attributeCollection[strTag].Value;
						}
						
						strTag = "IconFile";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.strIcon = attributeCollection[strTag].Value;
						}
						
						strTag = "option";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.strOption = attributeCollection[strTag].Value;
						}

						strTag = "maxlevel";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.sMaxLevel = short.Parse( attributeCollection[strTag].Value);
						}
						
						strTag = "효과1";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							// The invariant culture makes "1.5" parse the same way on every device
							// locale.
							sStruct.fValue1 = float.Parse( attributeCollection[strTag].Value, CultureInfo.InvariantCulture);
						}
						
						strTag = "효과2";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.fValue2 = float.Parse( attributeCollection[strTag].Value, CultureInfo.InvariantCulture);
						}

						strTag = "name_code";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iCodeName = int.Parse( attributeCollection[strTag].Value);
						}
						
						strTag = "caption_code";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iCodeCaption = int.Parse( attributeCollection[strTag].Value);
						}
						
						strTag = "option_code";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iCodeOption = int.Parse( attributeCollection[strTag].Value);
						}

						// strXmlNodeName is still the section name, so the row goes to that
						// section's table. Add throws if the index is already present.
						switch( strXmlNodeName)
						{
						case "life":
                            m_dicShopLife.Add( sStruct.iIndex, sStruct);
							break;
						case "gold":
                            m_dicShopGold.Add( sStruct.iIndex, sStruct);
							break;
						case "cash":
                            m_dicShopCash.Add( sStruct.iIndex, sStruct);
							break;
                        case "gacha":
                            m_dicShopGacha.Add( sStruct.iIndex, sStruct);
                            break;
                        case "etc":
                            m_dicShopEtc.Add( sStruct.iIndex, sStruct);
                            break;
						}
					}
				}
				break;
            // Each row with a Lv value appends one cost per filled column to that part's list, in
            // row order. The Lv value itself is never stored. If a row leaves a column empty,
            // nothing is added for that part, and later rows shift up one position in that list.
            case "equip_gold":
				{
					XmlNodeList childs = xmlNodes[i].ChildNodes;
					XmlAttributeCollection attributeCollection = null;
					string strTag = string.Empty;

					for( int element = 0; element < childs.Count; ++element)
					{
						attributeCollection = childs[element].Attributes;
						
						strTag = "Lv";
						if (attributeCollection[strTag] == null || attributeCollection[strTag].Value == string.Empty)
						{
							continue;
						}

						// Indexing a part that the constructor did not seed throws
						// KeyNotFoundException. The five columns read here match the five seeded
						// keys.
						strTag = "weapon";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							m_dicEquipGold[e_ItemPart.weapon].Add( int.Parse( attributeCollection[strTag].Value));
						}

						strTag = "armor";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							m_dicEquipGold[e_ItemPart.armor].Add( int.Parse( attributeCollection[strTag].Value));
						}

						strTag = "glove";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							m_dicEquipGold[e_ItemPart.glove].Add( int.Parse( attributeCollection[strTag].Value));
						}

						strTag = "shoes";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							m_dicEquipGold[e_ItemPart.shoes].Add( int.Parse( attributeCollection[strTag].Value));
						}

						// The amulet column fills the necklace list.
						strTag = "amulet";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							m_dicEquipGold[e_ItemPart.necklace].Add( int.Parse( attributeCollection[strTag].Value));
						}
					}
				}
                break;
            // Coupon rows are read the same way as price rows: rows without an index are skipped,
            // and the other fields are optional.
            case "coupon":
                {
					XmlNodeList childs = xmlNodes[i].ChildNodes;
					XmlAttributeCollection attributeCollection = null;
					string strTag = string.Empty;

					for( int element = 0; element < childs.Count; ++element)
					{
						attributeCollection = childs[element].Attributes;
						
						strTag = "index";
						if (attributeCollection[strTag] == null || attributeCollection[strTag].Value == string.Empty)
						{
							continue;
						}

                        stIgaworksCoupon sStruct = new stIgaworksCoupon();
                        
						strTag = "index";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iIndex = int.Parse( attributeCollection[strTag].Value);
						}
						strTag = "type";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							// The byte parse limits the type to 0 through 255 before it is cast to
							// the enum.
							sStruct.eType = (stIgaworksCoupon.e_Type)byte.Parse( attributeCollection[strTag].Value);
						}
						strTag = "link_index";
						if( attributeCollection[strTag] != null && attributeCollection[strTag].Value != string.Empty)
						{
							sStruct.iLinkIndex = int.Parse( attributeCollection[strTag].Value);
						}

                        // Throws if two coupon rows share an index.
                        m_dicIgaworksCoupon.Add(sStruct.iIndex, sStruct);
					}
				}
                break;
			}
		}
		// The document is emptied once its data has been copied out. Setting the parameter to null
		// only clears this method's local reference.
		Xmldoc.RemoveAll();
		Xmldoc = null;
	}

	public override void Update()
	{
	}
    /// <summary>
    /// Returns the stored entry, or, when the index is absent, a new stShopPrice whose numbers read
    /// 0 and whose strings are null. That new object is not added to the table, so changes made to
    /// it are lost.
    /// </summary>
    public stShopPrice GetShopLife(int iIndex)
    {
        if (m_dicShopLife.ContainsKey(iIndex))
        {
            return m_dicShopLife[iIndex];
        }
        return new stShopPrice();
    }

    public stShopPrice GetShopGold(int iIndex)
    {
        if (m_dicShopGold.ContainsKey(iIndex))
        {
            return m_dicShopGold[iIndex];
        }
        return new stShopPrice();
    }

    /// <summary>
    /// Scans the gold table for the first entry whose strSkuCode equals the argument, following the
    /// dictionary's enumeration order. The ContainsKey check always passes for keys taken from the
    /// same table. On no match it returns a fresh empty entry.
    /// </summary>
    public stShopPrice GetShopGold(string strIndex)
    {
        foreach (int iKey in m_dicShopGold.Keys)
        {
            if (m_dicShopGold.ContainsKey(iKey) && m_dicShopGold[iKey].strSkuCode == strIndex)
            {
                return m_dicShopGold[iKey];
            }
        }
        return new stShopPrice();
    }

    public stShopPrice GetShopCash(int iIndex)
    {
        if (m_dicShopCash.ContainsKey(iIndex))
        {
            return m_dicShopCash[iIndex];
        }
        return new stShopPrice();
    }

    /// <summary>
    /// Same sku scan as the gold version, run over the cash table.
    /// </summary>
    public stShopPrice GetShopCash(string strIndex)
    {
        foreach (int iKey in m_dicShopCash.Keys)
        {
            if (m_dicShopCash.ContainsKey(iKey) && m_dicShopCash[iKey].strSkuCode == strIndex)
            {
                return m_dicShopCash[iKey];
            }
        }
        return new stShopPrice();
    }

    public stShopPrice GetShopGacha(int iIndex)
    {
        if (m_dicShopGacha.ContainsKey(iIndex))
        {
            return m_dicShopGacha[iIndex];
        }
        return new stShopPrice();
    }

    public stShopPrice GetShopEtc(int iIndex)
    {
        if (m_dicShopEtc.ContainsKey(iIndex))
        {
            return m_dicShopEtc[iIndex];
        }
        return new stShopPrice();
    }

    /// <summary>
    /// Same sku scan, run over the etc table.
    /// </summary>
    public stShopPrice GetShopEtc(string strIndex)
    {
        foreach (int iKey in m_dicShopEtc.Keys)
        {
            if (m_dicShopEtc.ContainsKey(iKey) && m_dicShopEtc[iKey].strSkuCode == strIndex)
            {
                return m_dicShopEtc[iKey];
            }
        }
        return new stShopPrice();
    }

    /// <summary>
    /// iLevel is a position in the part's list. For example, with three weapon rows loaded, level 2
    /// gives the third row's value and level 3 gives 0. A part with no list also gives 0.
    /// </summary>
    public int GetEquipGold(e_ItemPart ePart, int iLevel)
    {
        if (m_dicEquipGold.ContainsKey(ePart) && iLevel < m_dicEquipGold[ePart].Count)
        {
            return m_dicEquipGold[ePart][iLevel];
        }
        return 0;
    }

    /// <summary>
    /// Exposes the life table under this name. All of these properties hand out the live
    /// dictionaries, so changes made by callers affect the shop directly.
    /// </summary>
    public Dictionary<int, stShopPrice> dicShopArrow
    {
        get { return m_dicShopLife; }
    }
    
    public Dictionary<int, stShopPrice> dicShopGold
    {
        get { return m_dicShopGold; }
    }
    
    public Dictionary<int, stShopPrice> dicShopCash
    {
        get { return m_dicShopCash; }
    }
    
    public Dictionary<int, stShopPrice> dicShopGacha
    {
        get { return m_dicShopGacha;}
    }
    
    public Dictionary<int, stShopPrice> dicShopEtc
    {
        get { return m_dicShopEtc; }
    }

    /// <summary>
    /// Finds the first gold entry and the first etc entry whose sku equals strIndex. From
    /// sShopPrice it copies only a non-empty name, caption, price string and price code into each
    /// match. Other fields are left alone, and if neither table matches, nothing changes.
    /// </summary>
    public void ChangeShopPrice( stShopPrice sShopPrice, string strIndex)
    {
        stShopPrice sShopPriceTemp = new stShopPrice(), sShopPriceEtc = null;
        bool bFind = false, bEtc = false;
        
        foreach (int iKey in m_dicShopGold.Keys)
        {
            if (m_dicShopGold.ContainsKey(iKey) && m_dicShopGold[iKey].strSkuCode == strIndex)
            {
                sShopPriceTemp = m_dicShopGold[iKey];
                bFind = true;
                break;
            }
        }

        // The etc match is kept apart from the gold one, so a sku found in both tables edits
        // each table's own entry.
        foreach (int iKey in m_dicShopEtc.Keys)
        {
            if (m_dicShopEtc.ContainsKey(iKey) && m_dicShopEtc[iKey].strSkuCode == strIndex)
            {
                sShopPriceEtc = m_dicShopEtc[iKey];
                bEtc = true;
                break;
            }
        }

        // bFind guards this block. Without a gold match, sShopPriceTemp is only the throwaway
        // object created above.
        if(bFind)
        {
            // The entry is removed here and added back under the same index further down. Because
            // it is a reference, the field edits in between also change any copy held elsewhere.
            if (m_dicShopGold.ContainsKey(sShopPriceTemp.iIndex))
            {
                m_dicShopGold.Remove(sShopPriceTemp.iIndex);
            }

            if (!string.IsNullOrEmpty(sShopPrice.strName))
            {
                sShopPriceTemp.strName = sShopPrice.strName;
            }
            
            if (!string.IsNullOrEmpty(sShopPrice.strCaption))
            {
                sShopPriceTemp.strCaption = sShopPrice.strCaption;
            }
                
            //? 결제 금액 변경. 일단 이것만.
            if (!string.IsNullOrEmpty(sShopPrice.strPriceMoney))
            {
                // This reads through the strPriceMoney getter, so a backslash in the new price is
                // stored already replaced with '￦'.
                sShopPriceTemp.strPriceMoney = sShopPrice.strPriceMoney;
            }

            if (!string.IsNullOrEmpty(sShopPrice.strPriceCode))
            {
                sShopPriceTemp.strPriceCode = sShopPrice.strPriceCode;
            }

            m_dicShopGold.Add(sShopPriceTemp.iIndex, sShopPriceTemp);
        }
        if (bEtc)
        {
            // The etc match is reused from here on. The gold entry, if one was found, has already
            // been written back.
            sShopPriceTemp = sShopPriceEtc;
            if (m_dicShopEtc.ContainsKey(sShopPriceTemp.iIndex))
            {
                m_dicShopEtc.Remove(sShopPriceTemp.iIndex);
            }

            if (!string.IsNullOrEmpty(sShopPrice.strName))
            {
                sShopPriceTemp.strName = sShopPrice.strName;
            }
            
            if (!string.IsNullOrEmpty(sShopPrice.strCaption))
            {
                sShopPriceTemp.strCaption = sShopPrice.strCaption;
            }
                
            //? 결제 금액 변경. 일단 이것만.
            if (!string.IsNullOrEmpty(sShopPrice.strPriceMoney))
            {
                sShopPriceTemp.strPriceMoney = sShopPrice.strPriceMoney;
            }

            if (!string.IsNullOrEmpty(sShopPrice.strPriceCode))
            {
                sShopPriceTemp.strPriceCode = sShopPrice.strPriceCode;
            }

            m_dicShopEtc.Add(sShopPriceTemp.iIndex, sShopPriceTemp);
        }
    }

    /// <summary>
    /// Gold-only version of ChangeShopPrice. It applies the same rule: only non-empty name,
    /// caption, price string and price code are copied over.
    /// </summary>
    public void ChangeShopGold( stShopPrice sShopPrice, string strIndex)
    {
        stShopPrice sShopPriceTemp = null;
        
        // With no sku match there is nothing to change.
        foreach (int iKey in m_dicShopGold.Keys)
        {
            if (m_dicShopGold.ContainsKey(iKey) && m_dicShopGold[iKey].strSkuCode == strIndex)
            {
                sShopPriceTemp = m_dicShopGold[iKey];
                break;
            }
        }

        if (sShopPriceTemp == null)
        {
            return;
        }

        // The entry keeps its index, so removing it and adding it again puts the edited object
        // back under the same key.
        if (m_dicShopGold.ContainsKey(sShopPriceTemp.iIndex))
        {
            m_dicShopGold.Remove(sShopPriceTemp.iIndex);
        }

        if (!string.IsNullOrEmpty(sShopPrice.strName))
        {
            sShopPriceTemp.strName = sShopPrice.strName;
        }
        
        if (!string.IsNullOrEmpty(sShopPrice.strCaption))
        {
            sShopPriceTemp.strCaption = sShopPrice.strCaption;
        }
            
        //? 결제 금액 변경. 일단 이것만.
        if (!string.IsNullOrEmpty(sShopPrice.strPriceMoney))
        {
            sShopPriceTemp.strPriceMoney = sShopPrice.strPriceMoney;
        }

        if (!string.IsNullOrEmpty(sShopPrice.strPriceCode))
        {
            sShopPriceTemp.strPriceCode = sShopPrice.strPriceCode;
        }

        m_dicShopGold.Add(sShopPriceTemp.iIndex, sShopPriceTemp);
    }

    /// <summary>
    /// Etc-only version of ChangeShopPrice, with the same copy rules as ChangeShopGold.
    /// </summary>
    public void ChangeShopEtc( stShopPrice sShopPrice, string strIndex)
    {
        stShopPrice sShopPriceTemp = null;
        
        // Same rule as ChangeShopGold: with no sku match there is nothing to change.
        foreach (int iKey in m_dicShopEtc.Keys)
        {
            if (m_dicShopEtc.ContainsKey(iKey) && m_dicShopEtc[iKey].strSkuCode == strIndex)
            {
                sShopPriceTemp = m_dicShopEtc[iKey];
                break;
            }
        }

        if (sShopPriceTemp == null)
        {
            return;
        }

        if (m_dicShopEtc.ContainsKey(sShopPriceTemp.iIndex))
        {
            m_dicShopEtc.Remove(sShopPriceTemp.iIndex);
        }

        if (!string.IsNullOrEmpty(sShopPrice.strName))
        {
            sShopPriceTemp.strName = sShopPrice.strName;
        }
        
        if (!string.IsNullOrEmpty(sShopPrice.strCaption))
        {
            sShopPriceTemp.strCaption = sShopPrice.strCaption;
        }
            
        //? 결제 금액 변경. 일단 이것만.
        if (!string.IsNullOrEmpty(sShopPrice.strPriceMoney))
        {
            sShopPriceTemp.strPriceMoney = sShopPrice.strPriceMoney;
        }

        if (!string.IsNullOrEmpty(sShopPrice.strPriceCode))
        {
            sShopPriceTemp.strPriceCode = sShopPrice.strPriceCode;
        }

        m_dicShopEtc.Add(sShopPriceTemp.iIndex, sShopPriceTemp);
    }

    /// <summary>
    /// The key is found by integer division by 30, which truncates, so 95 gives coupon 3 and 29
    /// gives 0. A missing key returns a new stIgaworksCoupon that is not stored in the table.
    /// </summary>
    public stIgaworksCoupon GetIgaworksCouponAtQuantity(int iQuantity)
    {
        //? 100 -> 3번 1, 200 => 6번, 
        int iQuantityNum = iQuantity / 30;
        if (m_dicIgaworksCoupon.ContainsKey(iQuantityNum))
        {
            return m_dicIgaworksCoupon[iQuantityNum];
        }

        return new stIgaworksCoupon();
    }
}
