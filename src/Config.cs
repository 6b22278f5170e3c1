using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏配置表类
/// 表名: Config/...
/// </summary>
public class Config 
{
	
	/// <summary>
	/// 当前运行的语言
	/// </summary>
    public static string languageStr = "CN";

    /// <summary>
    /// 语言配置表类
    /// </summary>
    public static Dictionary<string, LanguageJsonData> _languageDic;
}
