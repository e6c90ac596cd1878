// Stand-in for App42's leaderboards (com.shephertz.app42.paas.sdk.csharp.game): scores kept in this process, saved, edited by id, read by user, the top N, and the top N of a Facebook user and friends.
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using com.shephertz.app42.paas.sdk.csharp.storage;

namespace com.shephertz.app42.paas.sdk.csharp.game
{
    public class Game : App42Response
    {
        private readonly List<Score> m_ScoreList;

        internal Game(IEnumerable<Score> scores)
        {
            m_ScoreList = scores.ToList();
        }

        public IList<Score> GetScoreList()
        {
            return m_ScoreList;
        }

        public class Score
        {
            internal string m_ScoreId;
            internal string m_GameName;
            internal string m_UserName;
            internal double m_Value;
            internal FacebookProfile m_FacebookProfile;
            internal List<MetaResponse.JSONDocument> m_JsonDocList = new List<MetaResponse.JSONDocument>();

            public string GetScoreId()
            {
                return m_ScoreId;
            }

            public double GetValue()
            {
                return m_Value;
            }

            public FacebookProfile GetFacebookProfile()
            {
                return m_FacebookProfile;
            }

            public IList<MetaResponse.JSONDocument> GetJsonDocList()
            {
                return m_JsonDocList;
            }

            internal Score Copy()
            {
                return new Score { m_ScoreId = m_ScoreId, m_GameName = m_GameName, m_UserName = m_UserName, m_Value = m_Value };
            }

            public class FacebookProfile
            {
                internal string m_Id;
                internal string m_Name;
                internal string m_Picture;

                public string GetId()
                {
                    return m_Id;
                }

                public string GetName()
                {
                    return m_Name;
                }

                public string GetPicture()
                {
                    return m_Picture;
                }
            }
        }
    }

    /// <summary>
    /// No score calls exist here, unlike App42's ScoreService, which adds and deducts scores.
    /// </summary>
    public class ScoreService
    {
    }

    public class ScoreBoardService
    {
        internal static readonly List<Game.Score> Scores = new List<Game.Score>();

        private string m_QueryCollection;
        private Query m_Query;

        public void SaveUserScore(string gameName, string userName, double gameScore, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () =>
            {
                Game.Score score = new Game.Score { m_ScoreId = Guid.NewGuid().ToString("N"), m_GameName = gameName, m_UserName = userName, m_Value = gameScore };
                Scores.Add(score);
                return new Game(new[] { score.Copy() });
            });
        }

        public void EditScoreValueById(string scoreId, double gameScore, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () =>
            {
                Game.Score score = Scores.FirstOrDefault(s => s.m_ScoreId == scoreId);
                if (score == null)
                {
                    throw new App42NotFoundException("Score by id " + scoreId + " not found.");
                }
                score.m_Value = gameScore;
                return new Game(new[] { score.Copy() });
            });
        }

        public void GetScoresByUser(string gameName, string userName, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () => Found(Scores.Where(s => s.m_GameName == gameName && s.m_UserName == userName).Select(s => s.Copy())));
        }

        /// <summary>
        /// The top lists that follow attach each player's documents of this collection (those the player saved) that match
        /// the query, and leave out players with none when a query is given.
        /// </summary>
        public void SetQuery(string collectionName, Query metaInfoQuery)
        {
            m_QueryCollection = collectionName;
            m_Query = metaInfoQuery;
        }

        public void GetTopNRankers(string gameName, int max, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () =>
            {
                List<Game.Score> top = new List<Game.Score>();
                foreach (Game.Score score in BestOfEachUser(gameName, null))
                {
                    foreach (StorageService.Document document in StorageService.InCollection(App42API.DbName, m_QueryCollection))
                    {
                        if (document.Owner == score.m_UserName && (m_Query == null || m_Query.Matches(document.Json)))
                        {
                            score.m_JsonDocList.Add(new MetaResponse.JSONDocument(document.Json));
                        }
                    }
                    if (m_Query != null && score.m_JsonDocList.Count == 0)
                    {
                        continue;
                    }
                    top.Add(score);
                }
                return Found(top.Take(max));
            });
        }

        public void GetTopNRankersFromFacebook(string gameName, string fbAccessToken, int max, App42CallBack requestCallback)
        {
            App42API.Answer(requestCallback, () =>
            {
                FacebookSettings facebook = FacebookSettings.Current;
                FacebookUser user = facebook.UserOf(fbAccessToken);
                if (user == null)
                {
                    throw new App42Exception("The Facebook access token is not valid.");
                }
                List<FacebookUser> people = new List<FacebookUser>(facebook.friends) { user };
                List<Game.Score> top = BestOfEachUser(gameName, people.Select(p => p.id).ToList()).Take(max).ToList();
                foreach (Game.Score score in top)
                {
                    FacebookUser person = people.First(p => p.id == score.m_UserName);
                    score.m_FacebookProfile = new Game.Score.FacebookProfile { m_Id = person.id, m_Name = person.name, m_Picture = person.picture };
                }
                return Found(top);
            });
        }

        private static IEnumerable<Game.Score> BestOfEachUser(string gameName, List<string> userNames)
        {
            return Scores.Where(s => s.m_GameName == gameName && (userNames == null || userNames.Contains(s.m_UserName)))
                .GroupBy(s => s.m_UserName)
                .Select(g => g.OrderByDescending(s => s.m_Value).First().Copy())
                .OrderByDescending(s => s.m_Value);
        }

        private static Game Found(IEnumerable<Game.Score> scores)
        {
            List<Game.Score> found = scores.ToList();
            if (found.Count == 0)
            {
                throw new App42NotFoundException("No score found.");
            }
            return new Game(found);
        }
    }
}
