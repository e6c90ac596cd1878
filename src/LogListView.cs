/*
 * Paged log list that grows by ten rows each time the view is enabled or the scroll rect reports
 * the bottom. RefreshLogList walks LogModel's list from the start. It inserts a date title before
 * the first entry and at each change of day, and shows a split line on the previous row when the
 * day or the log category changes. Items are cached per LogInfo, reused across passes, placed by
 * sibling index and recorded in m_Children by row. FixContentHeight then destroys leftover
 * children, waits a frame and stacks the rows to size the content. m_Refreshing blocks overlapping
 * passes until that finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LogListView : BaseUI {
    [SerializeField] private RectTransform m_LogItemPrefab;
    [SerializeField] private RectTransform m_LogListContent;
    [SerializeField] private HESrollRect m_ScrollRect;

    /// <summary>
    /// 上次刷新的日志条数
    /// </summary>
    private int m_PrevShowNum = 0;

    /// <summary>
    /// 是否正在刷新日志列表
    /// </summary>
    private bool m_Refreshing = false;

    /// <summary>
    /// 存放当前列表中的item
    /// </summary>
    private Dictionary<LogInfo, RectTransform> m_LogItemList = new Dictionary<LogInfo, RectTransform>();

    /// <summary>
    /// 存放所有正在显示的日志节点
    /// </summary>
    private Dictionary<int, RectTransform> m_Children = new Dictionary<int, RectTransform>();

    /// <summary>
    /// 日期标题helper
    /// </summary>
    private Dictionary<DateTime, LogInfo> m_DateTitleHelper = new Dictionary<DateTime, LogInfo>();

    void Start() {
        m_ScrollRect.scrollToBottom = ScrollToBottom;
    }

    /// <summary>
    /// A bottom reached while a pass is running is dropped rather than queued.
    /// </summary>
    private void ScrollToBottom(float pos) {
        if (m_Refreshing) {
            return;
        }

        StartCoroutine(RefreshLogList());
    }

    private void OnEnable() {
        if (m_Refreshing) {
            return;
        }
        StartCoroutine(RefreshLogList());
    }

    private void OnDisable() {
        // Stopping coroutines can end a pass before FixContentHeight clears the flag, so it is
        // cleared here; otherwise no later enable or scroll would refresh.
        StopAllCoroutines();
        m_Refreshing = false;
    }

    private IEnumerator RefreshLogList() {
        m_Refreshing = true;

        //等一帧
        yield return StartCoroutine(WaitFor.Frames(1));

        // Rows are placed again from the first log on every pass.
        m_Children.Clear();
        List<LogInfo> logList = LogModel.Instance.GetLogList();

        int index = 0;
        DateTime day = DateTime.MinValue;
        RectTransform prevItem = null;
        LogInfo prevLog = null;

        foreach (var log in logList) {
            // log.time is divided by 1000 before conversion, so 5000 becomes 5.
            long time = log.time / 1000;
            DateTime dateTime = HEUtils.ConvertIntDateTime(time);

            // DateTime.MinValue never matches a real date, so the first entry always gets a date title.
            if (day == DateTime.MinValue) {
                //新增
                CreateDateTitle(dateTime, index++);

                day = dateTime.Date;
            }

            // ShowSplitLine marks the last row of the old day, then the new day's title follows
            // it.
            if (day != dateTime.Date) {
                //出现新日期，添加分隔线
                ShowSplitLine(prevItem);

                //添加新的日期头
                CreateDateTitle(dateTime, index++);

                day = dateTime.Date;
            }


            //在列表中显示的物体头节点
            RectTransform logItem = CreateLogItem(log, index++);

            // The split goes on the previous log row, between logs of different categories.
            if (prevLog != null && prevLog.logCategory != log.logCategory) {
                //客户端、服务器端日志区分
                ShowSplitLine(prevItem);
            }

            prevItem = logItem;
            prevLog = log;

            //每次多显示10条
            if (index >= m_PrevShowNum + 10) {
                break;
            }
        }

        m_PrevShowNum = index;

        // Forces a layout pass so the new texts have their heights before FixContentHeight
        // measures them.
        Canvas.ForceUpdateCanvases();
        StartCoroutine(FixContentHeight());
    }

    /// <summary>
    /// 复用item模板
    /// </summary>
    private RectTransform CreateLogItem(LogInfo log, int index) {
        RectTransform logItem;
        // A reused item's split line is hidden first, because its neighbours may differ this pass;
        // ShowSplitLine turns it on again when needed.
        if (m_LogItemList.ContainsKey(log)) {
            logItem = m_LogItemList[log];
            logItem.Find("SplitLine").gameObject.SetActive(false);

            logItem.SetSiblingIndex(index);
            m_Children.Add(index, logItem);
        } else {
            //创建
            logItem = Instantiate(m_LogItemPrefab);
            logItem.name = log.logId;

            logItem.Find("TextLog").GetComponent<Text>().text = log.GenerateLogDesc();
            logItem.SetParent(m_LogListContent, false);
            // New items are parked off-screen until FixContentHeight positions them.
            logItem.anchoredPosition = new Vector2(-9999f, 0f);

            logItem.SetSiblingIndex(index);

            m_LogItemList.Add(log, logItem);
            m_Children.Add(index, logItem);
        }

        return logItem;
    }

    /// <summary>
    /// 创建or显示日期分隔条
    /// </summary>
    private void CreateDateTitle(DateTime dateTime, int index) {
        LogInfo key;
        if (m_DateTitleHelper.ContainsKey(dateTime.Date)) {
            key = m_DateTitleHelper[dateTime.Date];
        } else {
            // A placeholder LogInfo stands for the day's title; it is stored so the same title
            // item is found on later passes.
            key = new LogInfo(ELogType.UNKNOWN, ELogCategory.ON_LINE, 0);
            m_DateTitleHelper.Add(dateTime.Date, key);
        }

        // An existing title item is only moved to its new row.
        if (m_LogItemList.ContainsKey(key)) {
            m_LogItemList[key].SetSiblingIndex(index);
            m_Children.Add(index, m_LogItemList[key]);
            return;
        }

        //创建
        RectTransform logItem = Instantiate(m_LogItemPrefab);
        logItem.name = "DateItem";

        RectTransform titleText = logItem.Find("TextLog") as RectTransform;

        // Title text is the date as yy-MM-dd in square brackets.
        titleText.GetComponent<Text>().text = string.Format("[{0}]", dateTime.ToString("yy-MM-dd"));
        titleText.GetComponent<Text>().fontSize = 40; //大号字体

        logItem.SetParent(m_LogListContent, false);
        logItem.anchoredPosition = new Vector2(-9999f, 0f);

        logItem.SetSiblingIndex(index);

        m_LogItemList.Add(key, logItem);
        m_Children.Add(index, logItem);
    }

    /// <summary>
    /// 展示日志分割线
    /// </summary>
    /// <param name="item"></param>
    private void ShowSplitLine(RectTransform item) {
        // item must not be null; callers pass the previous row, which exists whenever a new day or
        // category is detected.
        item.Find("SplitLine").gameObject.SetActive(true);
    }

    private IEnumerator FixContentHeight() {
        for (int i = m_LogListContent.childCount - 1; i >= 0; i--) {
            Transform child = m_LogListContent.GetChild(i);
            int siblingIndex = child.GetSiblingIndex();
            // Children past the number placed this pass are left over from earlier passes and are
            // destroyed, and dropped from the cache so a later pass creates them again.
            if (siblingIndex >= m_Children.Count) {
                Destroy(child.gameObject);
                // The loop breaks right after Remove because changing a Dictionary while
                // enumerating it throws.
                foreach (var pair in m_LogItemList) {
                    if (pair.Value == child) {
                        m_LogItemList.Remove(pair.Key);
                        break;
                    }
                }
            }
        }

        //等一帧
        yield return StartCoroutine(WaitFor.Frames(1));

        float contentHeight = 0;

        //按序设置高度与位置
        foreach (var pair in m_Children) {
            RectTransform item = pair.Value;

            // Row height is the text height plus 40. Rows of 100 and 80 sit at y 0 and -100,
            // giving a content height of 180.
            var textHeight = item.Find("TextLog").GetComponent<RectTransform>().rect.height;
            item.sizeDelta = new Vector2(item.sizeDelta.x, textHeight + 40);
            item.anchoredPosition = new Vector2(0f, -contentHeight);

            contentHeight += item.sizeDelta.y;
        }

        m_LogListContent.sizeDelta = new Vector2(m_LogListContent.sizeDelta.x, contentHeight);

        // Cleared only after positioning, so scroll events during a pass start nothing.
        m_Refreshing = false;
    }
}
