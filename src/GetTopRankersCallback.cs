using System;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;

/// <summary>
/// The answer of a top-rankers query that nobody waits for: logged.
/// </summary>
public class GetTopRankersCallback : App42CallBack
{
    public void OnSuccess(object response)
    {
        App42Log.Console("Top rankers : " + ((Game)response).GetScoreList().Count);
    }

    public void OnException(Exception ex)
    {
        App42Log.Console("Exception : " + ex);
    }
}
