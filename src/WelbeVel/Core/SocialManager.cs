using System;
using UnityEngine;

namespace WelbeVel
{
  /// <summary>
  /// Holds the leaderboard ids of the sign-in service by key.
  /// </summary>
  public class SocialManager : Singleton<SocialManager>
  {
    [Serializable]
    public class LeaderBoard
    {
      public string key;
      public string id;
    }

    public LeaderBoard[] leaderBoards;

    /// <summary>
    /// The id listed for that key, or null when none is.
    /// </summary>
    public string GetLeaderBoardID(string key)
    {
      LeaderBoard board = Array.Find(leaderBoards, b => b.key == key);
      return board != null ? board.id : null;
    }
  }
}
