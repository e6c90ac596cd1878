/*
 * A serializable captain log entry that stores its event parameters as a JSON string and turns
 * them into display text. SetLogData encodes a Hashtable into logData. GenerateLogDesc later
 * decodes it with ParseLogData, which swaps ids for config names and formatted amounts. It then
 * takes the localized template for the log type, inserts icon tags before the coin, profit,
 * diamond, prestige, specialty and treasure placeholders, and replaces each {key} placeholder with
 * its value. Offline entries skip the data and use a localized text chosen by offlineLogId.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 船长日志信息
/// </summary>
[Serializable]
public class LogInfo
{

    public string logId;

    /// <summary>
    /// 日志生成时间 ms
    /// </summary>
    public long time;

    /// <summary>
    /// 日志类型
    /// </summary>
    public ELogType logType;

    public ELogCategory logCategory;

    /// <summary>
    /// logCategory=OFF_LINE时，服务器日志Id
    /// </summary>
    public int offlineLogId;

    /// <summary>
    /// [agreement,ship,startPort,endPort,speed,profit] [ship,port,coin] [3]
    /// </summary>
    public string logData;

    static Dictionary<string,int> paramIndexMap;

	public LogInfo(ELogType type, ELogCategory category, long time)
	{
		this.logType = type;
		this.logCategory = category;
        this.time = time;
		// Each entry gets a fresh GUID in the 32-digit, no-hyphen "N" format as its id.
		this.logId = Guid.NewGuid().ToString("N");
	}

	public void SetLogData(Hashtable data)
	{
		if (data == null){
			// A null table stores an empty string, which ParseLogData turns into an empty
			// dictionary.
			logData = string.Empty;
		}else{
            logData = MiniJSON.jsonEncode(data);
        }
	}


	public string GenerateLogDesc()
	{

        if (logCategory == ELogCategory.OFF_LINE)
        {
            // Offline entries return here before any log data is parsed, so only the time and the
            // translated offline text appear.
            return string.Format("[{0}]", FormatTime(time)) + HESingleton<Localizatron>.Instance.Translate("offlinelog_desc_"+offlineLogId);
        }
        Dictionary<string,string> dic = ParseLogData ();
		// Keys and Values are copied from the same unchanged dictionary, so index i in both arrays
		// is the same pair.
		string[] keys = new string[dic.Keys.Count];
		string[] values = new string[dic.Values.Count];
		dic.Keys.CopyTo (keys, 0);
		dic.Values.CopyTo (values, 0);
		
		string desciption = string.Format ("<color=\"#ffffff\">[{0}]</color>",FormatTime(time)) + HESingleton<Localizatron>.Instance.Translate ("log_desc_" + (int)logType);
		// Icons must go in before the values replace the placeholders, because InsertImageInfo
		// finds its positions by searching for the literal markers such as {coin} and {specialty}.
		desciption = InsertImageInfo(desciption,dic);
		desciption = InsertData (desciption, keys, values);
		return desciption;

	}

    string InsertData(string originText,string[] keys,string[] values)
    {
        int len = Math.Min(keys.Length, values.Length);
        for (int i = 0; i < len; i++) 
        {
			// Empty keys are skipped; each remaining {key} is replaced everywhere it occurs, and a
			// placeholder with no matching key stays as written.
			if (keys[i] != string.Empty)
			{
				string key = keys[i];
				string value = (values[i] == string.Empty ? string.Empty : values[i]);
				originText = originText.Replace("{" + key + "}", value);
			}
        }
        return originText;
    }

	string InsertImageInfo(string originText, Dictionary<string,string> data)
	{
		// Each icon tag is inserted just before the first occurrence of its placeholder, so the
		// placeholder survives for InsertData; e.g. "got {coin}" becomes "got <quad name=icon_coin
		// size=35 width=1 />{coin}".
		int index = originText.IndexOf("{coin}");
		if(index != -1)
		{
			originText = originText.Insert(index, "<quad name=icon_coin size=35 width=1 />");
		}
		index = originText.IndexOf("{profit}");
		if(index != -1)
		{
			originText = originText.Insert(index, "<quad name=icon_coin size=35 width=1 />");
		}
		index = originText.IndexOf("{diamond}");
		if(index != -1)
		{
			originText = originText.Insert(index, "<quad name=icon_diamond size=35 width=1 />");
		}
		index = originText.IndexOf("{prestige}");
		if(index != -1)
		{
			originText = originText.Insert(index, "<quad name=icon_preastige size=35 width=1 />");
		}
		index = originText.IndexOf("{specialty}");
		if(index != -1)
		{
			// Requires data to hold specialtyId, which ParseLogData adds only for a specialty
			// entry; otherwise the indexer throws KeyNotFoundException. The treasure case below
			// needs treasureId in the same way.
			originText = originText.Insert(index,string.Format("<quad name=Icon/Speciality/{0} size=35 width=1 />",data["specialtyId"]));
		}
		index = originText.IndexOf("{treasure}");
		if(index != -1)
		{
			originText = originText.Insert(index,string.Format("<quad name=Icon/Goods/{0} size=35 width=1 />",data["treasureId"]));
		}
		return originText;
	}


    /// <summary>
    /// Milliseconds become ticks (x10000) added to HEUtils.dtStart, e.g. 3,600,000 ms is one hour
    /// after that start, shown in local time.
    /// </summary>
    public static string FormatTime(long milliseconds, bool ymd = false)
    {
		long ticks = milliseconds * 10000L;
		TimeSpan span = new TimeSpan(ticks);
        DateTime dt = HEUtils.dtStart.Add(span).ToLocalTime();
        // ymd selects a two-digit year-month-day date instead of the clock time.
        return ymd ? dt.ToString("yy-MM-dd") : dt.ToString("HH:mm:ss");
    } 

	/// <summary>
	/// Parses the log data. 相关的id字段都被替换成名字
	/// </summary>
	/// <returns>The log data.</returns>
	Dictionary<string,string> ParseLogData(){
		Dictionary<string,string> dic = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(logData))
			return dic;


        Hashtable hashtable = MiniJSON.jsonDecode(logData) as Hashtable;

        IDictionaryEnumerator et = hashtable.GetEnumerator();
        while (et.MoveNext())
        {
            string key = et.Key.ToString();
            string value = string.Empty;
            // Id-valued keys are replaced by names from config or by translations, and amounts are
            // formatted; keys not listed here keep an empty value and are dropped below.
            switch (key)
            {
                case "port":
                case "start":
                case "end":
                    int portId = int.Parse(et.Value.ToString());
                    value = ConfigLoader.Instance.PortConfig.GetPortConfig(portId).Name;
                    break;
                case "ship":
                    int shipId = int.Parse(et.Value.ToString());
                    value = ConfigLoader.Instance.ShipConfig.GetShipConfig(shipId).Name;
                    break;
                case "costTime":
                    value = HEUtils.GetShortTimeString(long.Parse(et.Value.ToString()));
                    break;
                case "specialty":
                    int specialtyId = int.Parse(et.Value.ToString());
                    value = ConfigLoader.Instance.SpecialityConfig.GetSpecialityConfig(specialtyId).Name;
					// The extra specialtyId entry keeps the raw id for InsertImageInfo's icon
					// path, while specialty holds the display name.
					dic.Add("specialtyId",specialtyId.ToString());
                    break;
                case "profit":
                case "coin":
                case "diamond":
					float amount = float.Parse(et.Value.ToString());
					value = VoyageTools.GetFormatNum(amount, false);
					break;
                case "level":
                    value = et.Value.ToString();
                    break;
				case "prestige":
					value = et.Value.ToString();
					break;
                case "role":           
                    int roleId = int.Parse(et.Value.ToString());
                    // Role 1 gives the captain text; any other value gives the first mate text.
                    value = HESingleton<Localizatron>.Instance.Translate(roleId == 1 ? "keyNPCRole_captain" : "keyNPCRole_firstmate");
                    break;
                case "addition":
                    value = et.Value.ToString();
                    break;
                case "treasure":
                    int goodsId = int.Parse(et.Value.ToString());
                    value = ConfigLoader.Instance.GoodsConfig.GetGoodsConfig(goodsId).Name;
					dic.Add("treasureId",goodsId.ToString());
                    break;
                case "npcName":
                    value = HESingleton<Localizatron>.Instance.Translate(string.Format("task_npc_name_{0}",et.Value.ToString()));
                    break;
                case "area":
                    int areaId = int.Parse(et.Value.ToString());
                    value = ConfigLoader.Instance.AreaConfig.AreaList[areaId].Name;
                    break;
                case "npc":
                    int npcId = int.Parse(et.Value.ToString());
                    value = ConfigLoader.Instance.NpcConfig.GetNPCConfig(npcId).Name;
                    break;
                case "title":
                    int titleIndex = int.Parse(et.Value.ToString());
					UserTitleInfo titleInfo = UserInfoModel.Instance.GetTitleInfo(titleIndex);
					value = titleInfo.Name;
					// A title entry also fills the {skill} placeholder with the title's award
					// skill name; the skill case sets no value, so a raw skill entry never
					// replaces it.
					dic.Add("skill",titleInfo.AwardSkillName);
                    break;
                case "skill":
                    break;

            }
            // Empty values are dropped and the first value stored for a key is kept.
            if (!string.IsNullOrEmpty(value) && !dic.ContainsKey(key))
            {
                dic.Add(key, value);
            }
        }

		return dic;
	}
}
