/*
 * Checks that CSV text turns into typed rows and JSON, that DataManager loads the language table
 * and saves the chosen language when the player pauses, and that SwitchData reads its bullet
 * tables under a culture that writes a decimal comma. Each test builds its component on a new
 * GameObject, as the game does at start.
 */
using GameBasic.IO;
using System.Globalization;
using UnityEngine;
using Xunit;

public class DataTests : Fresh
{
    [Fact]
    public void CsvTableBecomesTypedRows()
    {
        // The header row names the fields. Its cnname column is read but not checked.
        var rows = new CsvData("id,cnname,enname,islock,size\r\n3,红球,Red,1,0.75\r\n4,蓝球,Blue,0,1.5\r\n").Parse<BallBodyData>().datas;

        Assert.Equal(2, rows.Count);
        Assert.Equal(3, rows[0].id);
        Assert.Equal("Red", rows[0].enname);
        // A 1 in the table reads as true.
        Assert.True(rows[0].islock);
        Assert.Equal(1.5f, rows[1].size);
        // Only the columns in the header are written, and a number column comes out as a JSON
        // number.
        Assert.Equal("{\"datas\":[{\"id\":3,\"enname\":\"Red\"}]}", new CsvData("id,enname\r\n3,Red\r\n").ToJson());

        // A long id stays whole, and a quote or a backslash in a text stays as it is.
        var quoted = new CsvData("id,enname\r\n123456789,Say \"hi\" \\o/\r\n").Parse<BallBodyData>().datas[0];
        Assert.Equal(123456789, quoted.id);
        Assert.Equal("Say \"hi\" \\o/", quoted.enname);
    }

    [Fact]
    public void DataManagerLoadsLanguagesAndSavesTheLanguageWhenFocusIsLost()
    {
        // Adding the component is enough to load the language table and the saved settings.
        new GameObject("Data", typeof(DataManager));

        Assert.Equal("Mute", Config._languageDic["Mute"].languageDic["EN"]);
        Assert.Equal("语言", Config._languageDic["Language"].languageDic["CN"]);
        Assert.Equal("CN", Config.languageStr);

        Config.languageStr = "EN";
        // Pausing the player is what writes UserData to PlayerPrefs as JSON.
        Player.Pause(true);

        Assert.Equal("{\"languageStr\":\"EN\"}", PlayerPrefs.GetString("UserData"));
        Config.languageStr = "CN";
        // A second DataManager reads the saved language back over the value set in code.
        new GameObject("Data", typeof(DataManager));
        Assert.Equal("EN", Config.languageStr);
    }

    [Fact]
    public void SwitchDataReadsBothBulletTablesWithTheirAngles()
    {
        // As on a device whose culture writes a decimal comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // SwitchData reads its tables as it is created, so the culture has to change around its
        // creation; the finally block restores it for the tests that follow.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        SwitchData data;
        try
        {
            data = new GameObject("Switch", typeof(SwitchData)).GetComponent<SwitchData>();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        var second = data.Body_BulletTypeList[1];
        Assert.Equal(2, second.BulletAnglesList.Count);
        // The decimal values are read the same way under the comma culture.
        Assert.Equal(new[] { -4f, 0f, 0.5f }, second.BulletAnglesList[0].Angle_Attribute);
        Assert.Equal(0.55f, second.Power);
    }
}
