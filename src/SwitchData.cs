/*
 * Loads bullet pattern tables from JSON text assets under Resources when the component wakes and
 * exposes them through the static instance. Awake sets instance, then fills the normal and big
 * lists from their config files; each array element becomes a Body_BulletType whose numbered Angle
 * keys are parsed into lists of slash-separated floats. The profit and revenue fields are public
 * tuning values with defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJson;
using System.IO;
using System;

public class SwitchData : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; null until a SwitchData has woken, and the last one to wake replaces it.
    /// </summary>
    public static SwitchData instance;

    public List<Body_BulletType> Body_BulletTypeList = new List<Body_BulletType>();
    public List<Body_BulletType> BigBody_BulletTypeList = new List<Body_BulletType>();

    /// <summary>
    /// Being public fields on a MonoBehaviour, values set in the inspector override these defaults.
    /// </summary>
    public float DestoryProfit_A = 0.02f;
    public float DestoryProfit_B = 1.50f;
    public float DestoryProfit_C = 1f;
    public float DestoryProfit_UpPower = 2.0f;

    public float OfflineRevenue_A = 0.02f;
    public float OfflineRevenue_B = 1.50f;
    public float OfflineRevenue_C = 1f;
    public float OfflineRevenue_UpPower = 2f;
    // Use this for initialization
    void Awake()
    {
        // Set before loading, so instance points here even if a load below throws.
        instance = this;
        InitBulletType();
        InitBigBulletType();
    }
    void Update()
    {

    }

    void InitBulletType()
    {
        // A missing asset logs an error and gives null, so the loop throws before the list field
        // is replaced.
        var file = DataManagerDeserializeArray("Config/BulletTypeList");

        List<Body_BulletType> LocalList = new List<Body_BulletType>();
        foreach (var item in file)
        {
            JsonObject json = item as JsonObject;
            Body_BulletType SetupBullet = new Body_BulletType();
            SetupBullet.ID = json.GetInt("ID");
            SetupBullet.BulletID = json.GetInt("BulletID");
            SetupBullet.Power = json.GetFloat("Power");
            SetupBullet.Dis = json.GetFloat("Dis");
            SetupBullet.Force = json.GetFloat("Force");
            SetupBullet.MaxHitNum = json.GetInt("MaxHitNum");
            SetupBullet.MinBoom_Size = json.GetFloat("MinBoom_Size");
            SetupBullet.MaxBoom_Size = json.GetFloat("MaxBoom_Size");
            // Reads Angle1, Angle2 and so on, stopping at the first missing number, so a row with
            // Angle1 and Angle3 but no Angle2 loads only Angle1.
            for (int i = 1; json.ContainsKey("Angle" + i); i ++)
            {
                string Angle_Str = json.GetString("Angle" + i);
                BulletAngleType AngleType = new BulletAngleType(Angle_Str);
                SetupBullet.BulletAnglesList.Add(AngleType);
            }
            LocalList.Add(SetupBullet);
        }
        // Swapped in only after every row parsed, so a parse failure leaves the previous list in
        // place.
        Body_BulletTypeList = LocalList;
    }

    void InitBigBulletType()
    {
        // Same parsing as InitBulletType, filling the big-ball list.
        var file = DataManagerDeserializeArray("Config/BigBulletTypeList");

        List<Body_BulletType> LocalList = new List<Body_BulletType>();
        foreach (var item in file)
        {
            JsonObject json = item as JsonObject;
            Body_BulletType SetupBullet = new Body_BulletType();
            SetupBullet.ID = json.GetInt("ID");
            SetupBullet.BulletID = json.GetInt("BulletID");
            SetupBullet.Power = json.GetFloat("Power");
            SetupBullet.Dis = json.GetFloat("Dis");
            SetupBullet.Force = json.GetFloat("Force");
            SetupBullet.MaxHitNum = json.GetInt("MaxHitNum");
            SetupBullet.MinBoom_Size = json.GetFloat("MinBoom_Size");
            SetupBullet.MaxBoom_Size = json.GetFloat("MaxBoom_Size");
            for (int i = 1; json.ContainsKey("Angle" + i); i++)
            {
                string Angle_Str = json.GetString("Angle" + i);
                BulletAngleType AngleType = new BulletAngleType(Angle_Str);
                SetupBullet.BulletAnglesList.Add(AngleType);
            }
            LocalList.Add(SetupBullet);
        }
        BigBody_BulletTypeList = LocalList;
    }

    /// <summary>
    /// The path is relative to a Resources folder and has no file extension, as Resources.Load
    /// expects.
    /// </summary>
    static JsonObject DataManagerDeserializeObject(string path)
    {
        TextAsset temp = Resources.Load<TextAsset>(path);
        if (temp == null)
        {
            // Reports the path and returns null instead of throwing; callers must handle null.
            Debug.LogError("DataError! Path: " + path);
            return null;
        }
        return SimpleJson.SimpleJson.DeserializeObject<JsonObject>(temp.text);
    }
    static JsonArray DataManagerDeserializeArray(string path)
    {
        TextAsset temp = Resources.Load<TextAsset>(path);
        if (temp == null)
        {
            Debug.LogError("DataError! Path: " + path);
            return null;
        }
        return SimpleJson.SimpleJson.DeserializeObject<JsonArray>(temp.text);
    }
}

/// <summary>
/// One bullet pattern row; SwitchData fills BulletAnglesList in Angle key order.
/// </summary>
public class Body_BulletType
{
    public int ID = 0;
    public int BulletID = 0;
    public float Power = 0;
    public float Dis = 0;
    public float Force = 0;
    public int MaxHitNum = 0;
    public float MinBoom_Size = 0;
    public float MaxBoom_Size = 0;
    public List<BulletAngleType> BulletAnglesList = new List<BulletAngleType>();
}

public class BulletAngleType
{
    public List<float> Angle_Attribute = new List<float>();
    public BulletAngleType(string AngleType)
    {
        string key = "/";
        // Splits on '/', e.g. "30/0.5/2" gives 30, 0.5 and 2 in written order.
        string[] array = AngleType.Split(key.ToCharArray());
        for (int m = 0; m < array.Length; m++)
        {
            // The table writes a dot for the decimal point whatever the device's culture; an empty
            // or malformed part throws.
            Angle_Attribute.Add(float.Parse(array[m], System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
