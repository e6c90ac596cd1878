/*
 * Static helpers for a Unity game: device-tier checks, Unix-epoch time, millisecond stamps turned
 * into local dates, clock-style time strings, and showing or hiding direct children of a transform
 * by exact name. CalculateRenderSize walks a whole hierarchy and grows a caller-held min/max pair
 * by reference, while ParseLvAmount fills a caller-owned list. InSameNaturalDay builds on
 * ConvertTimeStampToDateTime, SwitchChildActive falls back to the single-name ShowChild and
 * HideChild, and the enum helpers work through reflection.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

/// <summary>
/// 普通方法类
/// </summary>
public static class CommonFunc
{
    /// <summary>
    /// 是否属于低端设备
    /// </summary>
    /// <returns><c>true</c>, 低端设备, <c>false</c> 不是低端设备</returns>
    public static bool isLowDefinitionDevice()
    {
        // systemMemorySize is in megabytes, so either 1024 MB or less, or a screen narrower than
        // 640 pixels, is enough; for example 2048 MB with a width of 600 still counts as low.
        return SystemInfo.systemMemorySize <= 1024 || Screen.width < 640;
    }

    /// <summary>
    /// 是否属于低级设备
    /// </summary>
    /// <returns><c>true</c>, 低级设备, <c>false</c> 不是低级设备</returns>
    public static bool UnAvailableDevice()
    {
        // Stricter than isLowDefinitionDevice: only memory is checked, at 512 MB or less, and
        // screen size plays no part.
        return SystemInfo.systemMemorySize <= 512;
    }

    /// <summary>
    /// 获取自1970年1月1日(UTC)起的时间跨度
    /// </summary>
    /// <returns>时间跨度</returns>
    public static TimeSpan GetSystemTimeSpan()
    {
        // The epoch is built without a DateTime kind, but subtracting DateTimes compares raw
        // ticks, so the span is the UTC time elapsed since the Unix epoch.
        DateTime dtStart = new DateTime(1970, 1, 1);
        return DateTime.UtcNow - dtStart;
    }

    /// <summary>
    /// 获取系统毫秒数
    /// </summary>
    /// <returns>系统毫秒数</returns>
    public static double GetSystemTime()
    {
        return CommonFunc.GetSystemTimeSpan().TotalMilliseconds;
    }

    /// <summary>
    /// 获取系统秒数
    /// </summary>
    /// <returns>系统秒数</returns>
    public static double GetSystemTimeSec()
    {
        return CommonFunc.GetSystemTimeSpan().TotalSeconds;
    }

    /// <summary>
    /// 根据GameObject的名字查找所有对应GameObject
    /// </summary>
    /// <param name="parent">GameObject</param>
    /// <param name="name">所有名字</param>
    /// <returns>返回找到的GameObject,否则为null</returns>
    public static GameObject[] ChildObjectsByName(GameObject parent, String name)
    {
        // A null name yields null, whereas no match yields an empty array; only direct children
        // are compared, by exact case-sensitive name, in sibling order.
        if (name == null)
        {
            return null;
        }
        Transform trans = parent.transform;
        int childNum = trans.childCount;
        List<GameObject> children = new List<GameObject>();
        Transform child = null;
        for (int i = 0; i < childNum; i++)
        {
            child = trans.GetChild(i);
            if (name.Equals(child.name))
            {
                children.Add(child.gameObject);
            }
        }
        return children.ToArray();
    }

    /// <summary>
    /// 计算对象大小
    /// </summary>
    /// <param name="transform">transform</param>
    /// <param name="max">最大值</param>
    /// <param name="min">最小值</param>
    public static void CalculateRenderSize(Transform transform, ref Vector3 min, ref Vector3 max)
    {
        int childCount = transform.childCount;
        Renderer r = transform.GetComponent<Renderer>();
        if (r != null)
        {
            // A zero-length min-to-max span is read as nothing collected yet, so the first
            // renderer replaces the pair instead of merging with it; starting with both at zero
            // and bounds (1,1,1)-(3,3,3) gives exactly that box, not one stretched to the origin.
            if (Vector3.SqrMagnitude(max - min) == 0)
            {
                max = r.bounds.max;
                min = r.bounds.min;
            }
            else
            {
                max = Vector3.Max(max, r.bounds.max);
                min = Vector3.Min(min, r.bounds.min);
            }
        }
        // Recursion runs depth-first over every descendant, so the result covers this node's
        // renderer and all renderers below it.
        for (int i = 0; i < childCount; i++)
        {
            CalculateRenderSize(transform.GetChild(i), ref min, ref max);
        }
    }

    /// <summary>
    /// 根据传入时间（秒），转换特定格式的时间String
    /// </summary>
    /// <param name="second">秒</param>
    /// <param name="needHour">是否需要小时</param>
    /// <returns>时间String</returns>
    public static string TransSecondToString(float second, bool needHour = true)
    {
        string timeStr = string.Empty;
        try
        {
            // Each part is floored separately and minutes wrap at the hour, so 3725 seconds gives
            // 1, 2 and 5, read as "01:02:05"; with needHour false the hours are dropped and it
            // reads "02:05", not "62:05".
            int hours = Mathf.FloorToInt(second / 3600f);
            int minutes = Mathf.FloorToInt((second % 3600) / 60f);
            int seconds = Mathf.FloorToInt(second % 60);
            if (needHour)
            {
                // Parts below ten get a leading zero; hours of 100 or more are written in full, as
                // in "123:00:00".
                if (hours < 10)
                {
                    timeStr += "0" + hours.ToString();
                }
                else
                {
                    timeStr += hours.ToString();
                }
                timeStr += ":";
            }
            if (minutes < 10)
            {
                timeStr += "0" + minutes.ToString();
            }
            else
            {
                timeStr += minutes.ToString();
            }
            timeStr += ":";
            if (seconds < 10)
            {
                timeStr += "0" + seconds.ToString();
            }
            else
            {
                timeStr += seconds.ToString();
            }
        }
        catch (Exception ex)
        {
            // On any exception a warning is logged and whatever part of the string was built so
            // far is returned.
            Debug.LogWarning("Catch:" + ex.Message);
        }
        return timeStr;
    }

    /// <summary>
    /// 绑定事件
    /// </summary>
    /// <param name="target">目标Gameobject</param>
    /// <param name="eventId">EventTriggerType</param>
    /// <param name="call">Call back</param>
    public static void AddEventCallToGameObject(GameObject target, EventTriggerType eventId, UnityEngine.Events.UnityAction<BaseEventData> call)
    {
        // An existing EventTrigger is reused; each call appends a new entry, so binding the same
        // event twice invokes both callbacks.
        EventTrigger trigger = target.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = target.gameObject.AddComponent<EventTrigger>();
        }
        var myCall = new EventTrigger.TriggerEvent();
        myCall.AddListener(call);
        EventTrigger.Entry entry = new EventTrigger.Entry()
        {
            callback = myCall,
            eventID = eventId
        };
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// 根据名字显示节点
    /// </summary>
    /// <param name="transform">transform</param>
    /// <param name="names">名字列表</param>
    /// <param name="hideOthers">是否隐藏其他节点</param>
    public static void ShowChild(Transform transform, string[] names, bool hideOthers = false)
    {
        if (names == null || names.Length == 0)
            return;

        // Only direct children are matched; a null or empty list changes nothing, and unnamed
        // children keep their state unless hideOthers is true.
        var nameList = new List<string>(names);
        Transform child = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            child = transform.GetChild(i);
            if (nameList.Contains(child.name))
                child.gameObject.SetActive(true);
            else if (hideOthers)
                child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 根据名字显示节点
    /// </summary>
    /// <param name="transform">transform</param>
    /// <param name="name">名字</param>
    /// <param name="hideOthers">是否隐藏其他节点</param>
    public static void ShowChild(Transform transform, string name, bool hideOthers = false)
    {
        // Every direct child with a matching name is shown, not just the first; a null name leaves
        // all children untouched.
        if (name == null)
            return;
        Transform child = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            child = transform.GetChild(i);
            if (name.Equals(child.name))
                child.gameObject.SetActive(true);
            else if (hideOthers)
                child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 根据名字隐藏节点
    /// </summary>
    /// <param name="transform">transform</param>
    /// <param name="names">名字列表</param>
    /// <param name="showOthers">是否显示其他节点</param>
    public static void HideChild(Transform transform, string[] names, bool showOthers = false)
    {
        // Mirror of the array ShowChild: named children are deactivated, others are activated only
        // with showOthers, and a null or empty list does nothing.
        if (names == null || names.Length == 0)
            return;

        var nameList = new List<string>(names);
        Transform child = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            child = transform.GetChild(i);
            if (nameList.Contains(child.name))
                child.gameObject.SetActive(false);
            else if (showOthers)
                child.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 根据名字隐藏节点
    /// </summary>
    /// <param name="transform">transform</param>
    /// <param name="name">名字</param>
    /// <param name="showOthers">是否显示其他节点</param>
    public static void HideChild(Transform transform, string name, bool showOthers = false)
    {
        if (name == null)
            return;
        Transform child = null;
        for (int i = 0; i < transform.childCount; i++)
        {
            child = transform.GetChild(i);
            if (name.Equals(child.name))
                child.gameObject.SetActive(false);
            else if (showOthers)
                child.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 根据名字显示一个节点并隐藏另一个节点
    /// </summary>
    /// <param name="transform">transform</param>
    /// <param name="visibleName">显示的名字</param>
    /// <param name="invisibleName">隐藏的名字</param>
    public static void SwitchChildActive(Transform transform, string visibleName, string invisibleName)
    {
        if (visibleName == null && invisibleName == null)
            return;
        // With one name null, the single-name helpers run with their default false flag, so other
        // children keep their state.
        if (visibleName == null)
        {
            HideChild(transform, invisibleName);
        }
        else if (invisibleName == null)
        {
            ShowChild(transform, visibleName);
        }
        else
        {
            Transform child = null;
            for (int i = 0; i < transform.childCount; i++)
            {
                child = transform.GetChild(i);
                // The visible name is tested first, so if both names are equal the matching
                // children end up shown; children with other names are left alone.
                if (visibleName.Equals(child.name))
                    child.gameObject.SetActive(true);
                else if (invisibleName.Equals(child.name))
                    child.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 根据列表名字解析列表数量
    /// </summary>
    /// <param name="lvNames">列表名字</param>
    /// <param name="result">每段数量</param>
    public static void ParseLvAmount(List<string> lvNames, List<int> result)
    {
        // Names follow LV_<section>_<index>, both counted from 1; each section's run of
        // consecutive indices is counted up to the first gap, and scanning stops at the first
        // section lacking index 1.
        result.Clear();
        int section = 1;
        int index = 1;
        while (true)
        {
            string lName = "LV_" + section + "_" + index;
            if (!lvNames.Contains(lName))
            {
                // Trace for {LV_1_1, LV_1_2, LV_2_1}: section 1 stops at index 3 and adds 2,
                // section 2 stops at index 2 and adds 1, section 3 has no index 1, so the result
                // is [2, 1]; an LV_1_4 after a missing LV_1_3 is ignored.
                if (index == 1)
                {
                    break;
                }
                result.Add(index - 1);
                section++;
                index = 1;
            }
            else
            {
                index = index + 1;
            }
        }
    }

    /// <summary>
    /// 返回一天中的某个时间段
    /// 早上6点到12点      morning
    /// 中午12点到18点     noon
    /// 傍晚18点到早上6点    evinging
    /// </summary>
    /// <returns></returns>
    public static ETimePeriodType CurrentTimePeriod()
    {
        // Uses device local time: hours 6 to 11 are morning, 12 to 17 noon, and 18 to 23 plus 0 to
        // 5 night.
        DateTime dt = DateTime.Now;
        if (dt.Hour > 5 && dt.Hour <= 11)
            return ETimePeriodType.MORNING;
        if (dt.Hour > 11 && dt.Hour <= 17)
            return ETimePeriodType.NOON;

        return ETimePeriodType.NIGHT;
    }

    /// <summary>
    /// 判断两个时间戳是否属于同一个自然天
    /// </summary>
    /// <returns></returns>
    public static bool InSameNaturalDay(long time1, long time2)
    {
        // Both millisecond stamps become local times before the date parts are compared, so the
        // answer depends on the device's time zone; two stamps a minute apart across local
        // midnight fall on different days.
        DateTime dt1 = CommonFunc.ConvertTimeStampToDateTime(time1);
        DateTime dt2 = CommonFunc.ConvertTimeStampToDateTime(time2);
        if (dt1.Year == dt2.Year && dt1.Month == dt2.Month && dt1.Day == dt2.Day)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 将Unix时间戳(毫秒)转换为本地时间
    /// </summary>
    /// <param name="timeStamp">时间戳</param>
    /// <returns>本地时间</returns>
    public static DateTime ConvertTimeStampToDateTime(long timeStamp)
    {
        // The stamp is added to the epoch in UTC and the sum turned local with the offset of its
        // own date, so a date in daylight saving time gets that hour.
        DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Appending four zeros multiplies the milliseconds by 10000, giving 100-nanosecond ticks;
        // 1500 becomes 15000000 ticks, which is 1.5 seconds.
        long ticks = long.Parse(timeStamp + "0000");
        TimeSpan toNow = new TimeSpan(ticks);
        return dtStart.Add(toNow).ToLocalTime();
    }


    #region 枚举相关方法

    /// <summary>
    /// 获取枚举的名称
    /// </summary>
    /// <typeparam name="TEnum">枚举类型</typeparam>
    /// <returns>枚举名称</returns>
    public static string GetEnumName<TEnum>(object value)
    {
        Type enumType = typeof(TEnum);
        if (!enumType.IsEnum)
        {
            throw new ArgumentException("enumItem requires a Enum ");
        }
        // Convert.ToInt32 accepts an enum member or any number convertible to int; a value that
        // matches no member gives an empty string.
        string name = Enum.GetName(enumType, Convert.ToInt32(value));
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }
        return name;
    }

    /// <summary>
    /// 获取枚举的描述
    /// </summary>
    /// <typeparam name="TEnum">枚举类型</typeparam>
    /// <returns>枚举描述</returns>
    public static string GetEnumDescription<TEnum>(object value)
    {
        Type enumType = typeof(TEnum);
        if (!enumType.IsEnum)
        {
            throw new ArgumentException("enumItem requires a Enum ");
        }
        string name = Enum.GetName(enumType, Convert.ToInt32(value));
        if (name == null)
        {
            return string.Empty;
        }
        // The Description attribute is read from the enum field itself and only the first one
        // found is used; members without one give an empty string.
        System.Object[] customs = enumType.GetField(name).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
        if (customs == null || customs.Length == 0)
        {
            return string.Empty;
        }
        System.ComponentModel.DescriptionAttribute description = customs[0] as System.ComponentModel.DescriptionAttribute;
        return description.Description;
    }


    /// <summary>
    /// 根据Enum的名称获取Enum的类型
    /// </summary>
    /// <param name="enumName">Enum的名称</param>
    /// <returns>Enum的类型</returns>
    public static Type GetEnumType(string enumName)
    {
        var assemblyList = AppDomain.CurrentDomain.GetAssemblies();
        foreach (var assemblyItem in assemblyList)
        {
            // Assembly.GetType needs the namespace-qualified name and returns null when absent;
            // loaded assemblies are searched in order, non-enum types of that name are skipped,
            // and the first enum found wins, else null.
            Type t = assemblyItem.GetType(enumName);

            if (t == null)
                continue;

            if (t.IsEnum)
                return t;
        }

        return null;
    }
    #endregion
}
