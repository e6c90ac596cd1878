using System;

/**
 * 根据渠道确定游戏下载链接
 */ 
[Serializable]
public class ConfigInfo
{
    /// <summary>
	/// 大版本
	/// </summary>
	public int version;
    /// <summary>
    /// 资源热更html页面
    /// </summary>
    public string url;
    /// <summary>
    /// 更新资源所在平台名称
    /// </summary>
    public string platform;
    /// <summary>
    /// 大版本要求
    /// </summary>
    public string appVersion;
    /// <summary>
    /// 应用加载html页面
    /// </summary>
    public string appUrl;

}
