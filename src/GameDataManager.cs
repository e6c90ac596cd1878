/*
 * Reads and writes PlayerPrefs: model JSON keyed by model name, three on/off settings stored as 1
 * or 0, and the App42 score id; every write calls PlayerPrefs.Save at once.
 */
using UnityEngine;

/// <summary>
/// Keeps the saved game in PlayerPrefs: each model's JSON under the model's name, and the
/// settings.
/// </summary>
public class GameDataManager
{
    private const string MUSIC_ON = "MusicOn";
    private const string SOUND_ON = "SoundOn";
    private const string NOTIFY_ON = "NotifyOn";
    private const string APP42_SCORE_ID = "App42ScoreId";

    /// <summary>
    /// A single shared instance created by the static initialiser.
    /// </summary>
    public static readonly GameDataManager Instance = new GameDataManager();

    public string GetModelData(string modelName)
    {
        // A model that was never saved gives an empty string, not null.
        return PlayerPrefs.GetString(modelName, string.Empty);
    }

    public void SaveModelData(string modelName, string jsonData)
    {
        PlayerPrefs.SetString(modelName, jsonData);
        // Save writes the prefs to disk now rather than only when the app quits.
        PlayerPrefs.Save();
    }

    public bool MusicOn()
    {
        // Settings default to on: a missing key reads as 1.
        return PlayerPrefs.GetInt(MUSIC_ON, 1) == 1;
    }

    public void SetMusicOn(bool on)
    {
        SetSetting(MUSIC_ON, on);
    }

    public bool SoundOn()
    {
        return PlayerPrefs.GetInt(SOUND_ON, 1) == 1;
    }

    public void SetSoundOn(bool on)
    {
        SetSetting(SOUND_ON, on);
    }

    public bool NotifyOn()
    {
        return PlayerPrefs.GetInt(NOTIFY_ON, 1) == 1;
    }

    public void SetNotifyOn(bool on)
    {
        SetSetting(NOTIFY_ON, on);
    }

    public string GetApp42ScoreId()
    {
        return PlayerPrefs.GetString(APP42_SCORE_ID, string.Empty);
    }

    public void SetApp42ScoreId(string scoreId)
    {
        PlayerPrefs.SetString(APP42_SCORE_ID, scoreId);
        PlayerPrefs.Save();
    }

    private void SetSetting(string key, bool on)
    {
        // Stored as an int because PlayerPrefs has no bool type.
        PlayerPrefs.SetInt(key, on ? 1 : 0);
        PlayerPrefs.Save();
    }
}
