using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;

/// <summary>
/// Keeps the id of the player's App42 score (GameDataManager.GetApp42ScoreId) from a score answer;
/// a score that App42 does not know clears it, so the next sync saves a new one.
/// </summary>
public class SaveScoreCallback : App42CallBack
{
    private Action m_OnChecked;

    public SaveScoreCallback(Action onChecked = null)
    {
        m_OnChecked = onChecked;
    }

    public void OnSuccess(object response)
    {
        GameDataManager.Instance.SetApp42ScoreId(((Game)response).GetScoreList()[0].GetScoreId());
        Checked();
    }

    public void OnException(Exception ex)
    {
        App42Log.Console("Exception : " + ex);
        if (ex is App42NotFoundException)
        {
            GameDataManager.Instance.SetApp42ScoreId(string.Empty);
            Checked();
        }
    }

    private void Checked()
    {
        if (m_OnChecked != null)
        {
            m_OnChecked();
        }
    }
}
