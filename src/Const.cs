using System.IO;
using UnityEngine;

/// <summary>
/// 系统常量定义
/// </summary>
public static class Const
{
    /// <summary>
    /// 平台名
    /// </summary>
    public static readonly string PlatformInString = "android";

    /// <summary>
    /// Material的后缀名
    /// </summary>
    public static readonly string MaterialExtension = ".mat";

    /// <summary>
    /// Prefab的后缀名
    /// </summary>
    public static readonly string PrefabExtension = ".prefab";

    /// <summary>
    /// Asset的后缀名
    /// </summary>
    public static readonly string AssetExtension = ".asset";
    /// <summary>
    /// BakedTexture的后缀名
    /// </summary>
    public static readonly string BakedTextureExtension = ".exr";

    /// <summary>
    /// Png的后缀名
    /// </summary>
    public static readonly string PngExtension = ".png";

    /// <summary>
    /// Json的后缀名
    /// </summary>
    public static readonly string JsonExtension = ".json";

    /// <summary>
    /// Excel的后缀名
    /// </summary>
    public static readonly string ExcelExtension = ".xlsx";


    /// <summary>
    /// Win平台文件Assetbundle输出路径
    /// </summary>
    public static readonly string AssetBundlesBuildPath_WIN = Path.Combine(Application.streamingAssetsPath, "AssetBundles/standalone_win/");

    /// <summary>
    /// Mac平台文件Assetbundle输出路径
    /// </summary>
    public static readonly string AssetBundlesBuildPath_OSX = Path.Combine(Application.streamingAssetsPath, "AssetBundles/standalone_osx/");

    /// <summary>
    /// Android文件Assetbundle输出路径
    /// </summary>
    public static readonly string AssetBundlesBuildPath_Android = Path.Combine(Application.streamingAssetsPath, "AssetBundles/android/");

    /// <summary>
    /// iOS文件Assetbundle输出路径
    /// </summary>
    public static readonly string AssetBundlesBuildPath_IOS = Path.Combine(Application.streamingAssetsPath, "AssetBundles/ios/");

    /// <summary>
    /// 根据Platform使用的输出路径
    /// </summary>
    public static readonly string LocalAssetBundlesPath = AssetBundlesBuildPath_Android;

    /// <summary>
    /// 字体资源目录
    /// </summary>
    public static readonly string FontPath = "Assets/Fonts";

    /// <summary>
    /// 导表资源目录
    /// </summary>
    public static readonly string ExcelConfigPath = "Assets/GameAssets/Config";

    /// <summary>
    /// 游戏数据config目录
    /// </summary>
    public static readonly string GameConfigAssetsPath = "Assets/GameConfig";

    /// <summary>
    /// UI资源目录
    /// </summary>
    public static readonly string UITexturePath = "Assets/GameAssets/Sprites/UI";

    /// <summary>
    /// UI组合动画资源目录
    /// </summary>
    public static readonly string UIOrganizedPath = "Assets/GameAssets/Sprites/UI/Organized";

    /// <summary>
    /// UI自定义资源目录
    /// </summary>
    public static readonly string UICustomizePath = "Assets/GameAssets/Sprites/UI/Customize";

    /// <summary>
    /// 游戏场景资源目录
    /// </summary>
    public static readonly string GameScenePath = "Assets/Scenes/GameScene";

    /// <summary>
    /// Resources目录
    /// </summary>
    public static readonly string ResourcesPath = "Assets/Resources";

    /// <summary>
    /// icon资源目录
    /// </summary>
    public static string IconResourcePath
    {
        get
        {
            // Built from ResourcesPath, giving "Assets/Resources/Icon/" with a trailing slash so
            // file names can be appended directly.
            return Const.ResourcesPath + "/Icon/";
        }
    }

    /// <summary>
    /// Localizatron目录
    /// </summary>
    public static readonly string LocalizatronR = "Localizatron/Locale/";

    /// <summary>
    /// Localizatron文件存放位置r
    /// </summary>
    public static string LocalizatronFilePath
    {
        get
        {
            // Gives "Assets/Resources/Localizatron/Locale/"; LocalizatronR already ends with a
            // slash, so only one separator is added here.
            return Const.ResourcesPath + "/" + Const.LocalizatronR;
        }
    }

    /// <summary>
    /// gameconfig Bundle
    /// </summary>
    public static readonly string GameConfigBundleName = "gameconfig";

    /// <summary>
    /// 每一箱的游戏币上限
    /// </summary>
    public static readonly double MAX_BOX_DIAMOND = 15;

    /// <summary>
    /// 天气随机概率
    /// </summary>
    public static readonly int RANDOM_WEATHER = 30;

    /// <summary>
    /// 下雨随机概率
    /// </summary>
    public static readonly int RANDOM_RAINY = 0;

    /// <summary>
    /// 天气变化周期
    /// </summary>
    public static readonly float PERIOD_WEATHER = 10;

    /// <summary>
    /// 天气周期最小时间s
    /// </summary>
    public static readonly int MINLENGTH_WEATHER = 20;

    /// <summary>
    /// 天气周期最大时间s
    /// </summary>
    public static readonly int MAXLENGTH_WEATHER = 50;

    /// <summary>
    /// 加速轮胎在界面点击力度
    /// </summary>
    public static readonly int DASH_TAP_POWER_TIMES = 5;

    /// <summary>
    /// 双倍收入持续时间
    /// </summary>
    public static readonly int DOUBLE_INCOME_CONTINUE_SECONDS = 240 * 60; //4小时
}
