/*
 * Update prompt: accepting hides the window, then opens the app page from the ConfigInfo passed to
 * ShowUI, or a fixed store address when that is missing or empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class AppUpdatePopWindow : BaseUI
{
    [SerializeField]
    private Button m_BtnAccept;
    [SerializeField]
    private Text m_Text;

    private ConfigInfo m_configInfo;

    void Start ()
    {
        m_BtnAccept.onClick.AddListener(GotoUpdate);
    }

    private void GotoUpdate()
    {
        HideUI();
        string url = m_configInfo != null ? m_configInfo.appUrl : null;
        if (string.IsNullOrEmpty(url))
        {
            url = "https://play.google.com/store/apps/details?id=com.beltedor.pixelvoyage";
        }
        Application.OpenURL(url);
    }

    protected override void BeforeShowUI(params object[] args)
    {
        ParseParams(args);
    }

    private void ParseParams(params object[] args)
    {
        if (args.Length == 0)
        {
            return;
        }
        // A first argument that is not a ConfigInfo leaves the config null; an empty argument list
        // keeps the previous one.
        m_configInfo = args[0] as ConfigInfo;
    }
}
