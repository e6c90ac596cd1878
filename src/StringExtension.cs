using System;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// 字符串扩展
/// </summary>
public static class StringExtension
{
    /// <summary>
    /// 将字符串转换成md5
    /// </summary>
    /// <returns>md5 String</returns>
    /// <param name="target">内容</param>
    public static string ToMD5String(this String target)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        // Hashes the UTF-8 bytes of the text.
        byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(target));
        string destString = string.Empty;
        for (int i = 0; i < data.Length; i++)
        {
            destString += data[i].ToString("x2");
        }
        return destString;
    }

    /// <summary>
    /// 首字母大写
    /// </summary>
    /// <returns>The char upper.</returns>
    /// <param name="target">Target.</param>
    public static string ToFirstCharUpper(this string target)
    {
        // Throws on null or empty input. Only the first character changes, so "abc" becomes "Abc";
        // ToUpper uses the current culture.
        var firstChar = target[0].ToString().ToUpper();
        var remain = target.Substring(1);
        return firstChar + remain;
    }

    /// <summary>
    /// 转换成枚举
    /// </summary>
    /// <typeparam name="T">枚举类型</typeparam>
    /// <param name="value">枚举的Name</param>
    /// <param name="defaultValue">转换失败时返回值</param>
    public static T ToEnum<T>(this string value, T defaultValue)
    {
        if (string.IsNullOrEmpty(value))
        {
            return defaultValue;
        }

        try
        {
            // Matching ignores case, and numeric strings also parse, even for values the enum does
            // not define.
            return (T)Enum.Parse(typeof(T), value, true);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("Can not convert value:" + value + ",error:" + e);
            return defaultValue;
        }
    }

    /// <summary>
    /// 转换成枚举
    /// </summary>
    /// <typeparam name="T">枚举类型</typeparam>
    /// <param name="value">枚举的Name</param>
    public static T ToEnum<T>(this string value)
    {
        // No fallback here: null or an unknown name throws from Enum.Parse.
        return (T)Enum.Parse(typeof(T), value, true);
    }
}
