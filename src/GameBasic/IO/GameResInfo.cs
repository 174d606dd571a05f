/*
 * Builds the game's configuration singleton at startup. Load reads the JSON settings asset, then
 * turns each comma-separated table asset into a typed list: CsvData converts rows into a JSON
 * array text that JsonUtility deserializes through the JsonArray wrapper. Init must run before
 * anything reads instance, because InitDic builds its lookup dictionaries from the lists that Load
 * fills. Save writes the object back as JSON, and UpdateUnLockBallData copies ball lock flags into
 * UserData by index.
 */
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using System;
using GameBasic;

[Serializable]
public class GameResInfo
{
    public static string RES_ROOT_PATH = Application.dataPath + "/Resources";
    public static string RES_NAME = "GameResInfo";
    public static string RES_PATH = RES_ROOT_PATH + "/" + RES_NAME + ".json";
    public static string RES_BALLBODYDATA_PATH = "BallBodyData";
    public static string RES_BIGBALLBODYDATA_PATH = "BigBallBodyData";
    public const string RES_COMPANYDATA_PATH = "CompanyData";
    public const string RES_GAININFO_PATH = "GainInfo";
    public const string RES_SHOPINFO_PATH = "ShopInfo";
    public const string RES_GAMELANGUAGEDATA_PATH = "GameLanguageData";
    public const string RES_SUBSCRIOTIONDATA_PATH = "SubscriptionData";
    public const string RES_RAMDOMREWARDDATA_PATH= "RandomReward";
    public static GameResInfo instance;
    public string version;
    public List<BallBodyData> BallBodyData { get; private set; }
    public List<BigBallBodyData> BigBallBodyData { get; private set; }
    public List<CompanyData> CompanyData { get; private set; }
    public List<ShopInfo> ShopInfo { get; private set; }
    public List<GainInfo> GainInfo { get; private set; }
    public List<GameLanguageData> GameLanguageData { get; private set; }
    public Dictionary<string, GameLanguageData> GameLanguageDataDIC { get; private set; }
    public List<SubscriptionData> SubscriptionData { get; private set; }
    public Dictionary<int, SubscriptionData> SubscriptionDataDIC { get; private set; }

    public List<SupplyTankData> SupplyTankData { get; private set; }

    public static void Init()
    {
        // Load fills every list before InitDic runs, and InitDic depends on GameLanguageData and
        // SubscriptionData already being set.
        instance = Load();
        instance.InitDic();
    }
    private void InitDic()
    {
        // ToDictionary throws an ArgumentException if two rows share an id or payID, so the keys
        // in these tables must be unique.
        GameLanguageDataDIC = GameLanguageData.ToDictionary((l) => l.id);
        SubscriptionDataDIC = SubscriptionData.ToDictionary((l) => l.payID);
    }

    public static GameResInfo Load()
    {
        // Resources.Load takes the asset name without an extension, relative to a Resources
        // folder.
        TextAsset asset = Resources.Load<TextAsset>(RES_NAME);
        // JsonUtility sets public fields only, so from this asset just version is read; the
        // properties below are filled from the tables.
        GameResInfo gameResInfo = JsonUtility.FromJson<GameResInfo>(asset.text);

        asset = Resources.Load<TextAsset>(RES_BALLBODYDATA_PATH);
        gameResInfo.BallBodyData = new GameBasic.IO.CsvData(asset.text).Parse<BallBodyData>().datas;

        asset = Resources.Load<TextAsset>(RES_BIGBALLBODYDATA_PATH);
        gameResInfo.BigBallBodyData = new GameBasic.IO.CsvData(asset.text).Parse<BigBallBodyData>().datas;

        asset = Resources.Load<TextAsset>(RES_COMPANYDATA_PATH);
        gameResInfo.CompanyData = new GameBasic.IO.CsvData(asset.text).Parse<CompanyData>().datas;

        asset = Resources.Load<TextAsset>(RES_GAININFO_PATH);
        gameResInfo.GainInfo = new GameBasic.IO.CsvData(asset.text).Parse<GainInfo>().datas;

        asset = Resources.Load<TextAsset>(RES_SHOPINFO_PATH);
        gameResInfo.ShopInfo = new GameBasic.IO.CsvData(asset.text).Parse<ShopInfo>().datas;

        asset = Resources.Load<TextAsset>(RES_GAMELANGUAGEDATA_PATH);
        gameResInfo.GameLanguageData = new GameBasic.IO.CsvData(asset.text).Parse<GameLanguageData>().datas;

        asset = Resources.Load<TextAsset>(RES_SUBSCRIOTIONDATA_PATH);
        gameResInfo.SubscriptionData = new GameBasic.IO.CsvData(asset.text).Parse<SubscriptionData>().datas;

        asset = Resources.Load<TextAsset>("Supplytank");
        gameResInfo.SupplyTankData = new GameBasic.IO.CsvData(asset.text).Parse<SupplyTankData>().datas;
        return gameResInfo;
    }

    public void Save(string path, bool prettyPrint = false)
    {
        // JsonUtility writes public fields only, so of the members shown only version reaches the
        // JSON, not the table lists.
        var json = JsonUtility.ToJson(this, prettyPrint);
        PersistTask task = new PersistTask(PersistTask.Type.Write, path, json);
        task.Execute();
    }

    public void UpdateUnLockBallData() {
        // Index i of BallBodyData maps to index i of unlockBall, so unlockBall needs at least
        // BallBodyData.Count entries.
        for(int i = 0; i < BallBodyData.Count; i++) {
            UserData.instance.unlockBall[i] = BallBodyData[i].islock;
        }
        UserData.instance.SaveAsync();
    }
}

namespace GameBasic.IO
{
    public class CsvData
    {
        public string[] columnName;
        public string[][] rows;

        public CsvData(string data)
        {
            // Lines must end in CRLF. The first line holds the column names and each later line is
            // one record.
            string[] lines = data.Split(new string[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            columnName = lines[0].Split(',');
            int rowCount = lines[lines.Length - 1] != string.Empty ? lines.Length - 1 : lines.Length - 2;
            rows = new string[rowCount][];
            for (int i = 0; i < rowCount; i++)
            {
                rows[i] = lines[i + 1].Split(',');
            }
        }

        public T Parse<T>(int row)
        {
            return JsonUtility.FromJson<T>(ToJson(row));
        }

        public JsonArray<T> Parse<T>()
        {
            return JsonUtility.FromJson<JsonArray<T>>(ToJson());
        }

        public string ToJson(int row)
        {
            StringBuilder sb = new StringBuilder();
            ParseRow(sb, row);
            return sb.ToString();
        }

        public string ToJson()
        {
            StringBuilder sb = new StringBuilder();
            // Wraps the rows as {"datas":[...]} because JsonUtility cannot read a top-level array;
            // the name must match the datas field of JsonArray.
            sb.Append("{\"").Append(JsonArray<int>.ARRAY_NAME).Append("\":[");

            for (int row = 0; row < rows.Length; row++)
            {
                if (row > 0) { sb.Append(","); }
                ParseRow(sb, row);
            }

            sb.Append("]}");

            return sb.ToString();
        }

        /// <summary>
        /// Turns one row into a JSON object keyed by the header. For example, header "id,name" and
        /// row "3,Red" give {"id":3,"name":"Red"}.
        /// </summary>
        private void ParseRow(StringBuilder sb, int row)
        {
            sb.Append("{");

            // Loops over the row's own cell count, so a row may have fewer cells than the header
            // but not more.
            for (int i = 0; i < rows[row].Length; i++)
            {
                string data = rows[row][i];
                if (i > 0) { sb.Append(","); }

                sb.Append("\"").Append(columnName[i]).Append("\":");

                float v = 0;
                // Parsing and writing with the invariant culture keeps "1.5" as 1.5 whatever the
                // device locale is, and "007" becomes 7.
                if (float.TryParse(data, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                {
                    sb.Append(v.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    // Any cell that does not parse as a number is written as a JSON string, as is.
                    sb.Append("\"").Append(data).Append("\"");
                }
            }

            sb.Append("}");
        }

        public int Count()
        {
            return 0;
        }
    }
    [Serializable]
    public class JsonArray<T>
    {
        public const string ARRAY_NAME = "datas";

        public List<T> datas;
    }
}
