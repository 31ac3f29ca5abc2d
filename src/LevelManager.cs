/*
 * Keeps player progress for the configured levels and missions. levelMissions is the design-time
 * list, and levelRecords holds, at the same level and mission indexes, unlock flags, best times
 * and stars, stored as XML in PlayerPrefs under "LevelRecord". StartMission and StartNextMission
 * set currentLevel and currentMissions before loading the game scene. GameManager then reads
 * GetMission and reports results to CompleteMission, which updates the records, may unlock the
 * next level and report the level average to the leaderboard, and saves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WelbeVel;
using WelbeVel.Menus;
using WelbeVel.Serialize;

public class LevelManager : Singleton<LevelManager>
{
    [Serializable]
    public class LevelMissions
    {
        public Mission[] missions;
        /// <summary>
        /// A level counts as complete once its missions' stars add up to at least this and every
        /// mission has been finished.
        /// </summary>
        public int starsToComplete;
    }

    [Serializable]
    public class LevelRecord
    {

        [Serializable]
        public class MissionRecord
        {
            public int missionIndex;
            public int starsScore;
            /// <summary>
            /// -1 is only the field default; CreateDefaultMissions overwrites it with
            /// float.MaxValue, so any first time is a new best.
            /// </summary>
            public float record = -1;
            /// <summary>
            /// interactable lets the mission be played, while unlocked is set only when the mission
            /// is completed, and IsMissionCompleted checks the latter.
            /// </summary>
            public bool interactable;
            public bool unlocked;
        }

        public List<MissionRecord> missionRecord;

        public bool unlocked;
        public bool levelCompleted;
        public float levelRecord; // mean of the time the missions in this level took
    }

    public List<LevelMissions> levelMissions;

    public int currentMissions;
    public int currentLevel;

    public List<LevelRecord> levelRecords;

    protected override void Awake()
    {
        base.Awake();
        Load();
    }

    public void CompleteMission(float recordTime, float currentTime)
    {
        CompleteMission(currentLevel, currentMissions, recordTime, currentTime);
    }

    public void CompleteMission(int level, int mission, float recordTime, float currentTime)
    {
        // recordTime is the elapsed time to beat and currentTime is the time left, as
        // GameManager.GameFinish passes them.
        var tempLevelMissions = levelMissions[level];
        var tempMission = tempLevelMissions.missions[mission];

        var tempLevelRecord = levelRecords[level].missionRecord;
        var tempMissionRecord = levelRecords[level].missionRecord[mission];

        // Opens the next mission of the level or, when this was the last index, marks the level
        // completed.
        if (mission + 1 < tempLevelRecord.Count)
        {
            tempLevelRecord[mission + 1].interactable = true;
        }
        else
        {
            levelRecords[level].levelCompleted = true;
        }
        tempMissionRecord.unlocked = true;
        tempMissionRecord.interactable = true;

        // Stars are recalculated only with a new best time and are clamped to 0..3: 45 left
        // against a recordTime of 60 gives 2.
        if (recordTime < tempMissionRecord.record)
        {
            tempMissionRecord.record = recordTime;
            tempMissionRecord.starsScore = Mathf.Clamp(Mathf.RoundToInt(currentTime / tempMission.recordTime * 3), 0, 3);
        }

        // Requires total stars at or above starsToComplete and every mission completed at least
        // once.
        if (tempLevelMissions.starsToComplete - GetTotalStars(level) <= 0 && IsMissionCompleted(tempLevelRecord))
        {
            if (level + 1 < levelRecords.Count)
            {
                levelRecords[level + 1].unlocked = true;
                levelRecords[level + 1].missionRecord[0].interactable = true;
            }

            var newLevelRecord = GetLevelRecord(level);
            // levelRecord starts at float.MaxValue, so the first full completion always reports;
            // the long cast drops fractions, so 75.8 reports as 75.
            if (newLevelRecord < levelRecords[level].levelRecord)
            {
                levelRecords[level].levelRecord = newLevelRecord;
                // update the google play leaderboard
                UnityEngine.Social.ReportScore((long)levelRecords[level].levelRecord, SocialManager.instance.GetLeaderBoardID(GameData.instance.highScorePrefix + level), SaveHighScore);
            }

        }

        AnalyticsManager.instance.CreateEvent("Level completed", "Level: " + level + "Mission: " + mission);
        Save();
    }

    public void SaveHighScore(bool _success)
    {
        if (_success)
        {
            Debug.Log(("---------saved highScore---------"));
        }
    }

    public void StartNextMission()
    {
        MenuManager.instance.CloseAllMenus();

        // Picks the next mission in this level, else the first mission of the next level if that
        // level is unlocked, else goes back to the main menu.
        if (currentMissions + 1 < levelRecords[currentLevel].missionRecord.Count)
        {
            currentMissions++;
            LoadingScreen.instance.Load(GameData.instance.gameSceneName);
        }
        else if (currentLevel + 1 < levelRecords.Count)
        {
            if (levelRecords[currentLevel + 1].unlocked)
            {
                currentLevel++;
                currentMissions = 0;
                LoadingScreen.instance.Load(GameData.instance.gameSceneName);
            }
            else
            {
                LoadingScreen.instance.Load(GameData.instance.mainMenuSceneName);
            }
        }
        else
        {
            LoadingScreen.instance.Load(GameData.instance.mainMenuSceneName);
        }
    }

    public bool IsMissionCompleted(List<LevelRecord.MissionRecord> missionRecords)
    {
        // Returns true for an empty list.
        foreach (var record in missionRecords)
        {
            if (!record.unlocked)
            {
                return false;
            }
        }

        return true;
    }

    public void StartMission(int level, int missionIndex)
    {
        MenuManager.instance.CloseAllMenus();
        currentMissions = missionIndex;
        currentLevel = level;

        LoadingScreen.instance.Load(GameData.instance.gameSceneName);
    }

    public Mission GetMission()
    {
        return levelMissions[currentLevel].missions[currentMissions];
    }

    public Mission GetMission(int level, int missionIndex)
    {
        return levelMissions[level].missions[missionIndex];
    }

    public float GetMissionRecord()
    {
        return levelRecords[currentLevel].missionRecord[currentMissions].record;
    }

    public float GetMissionRecord(int level, int mission)
    {
        return levelRecords[level].missionRecord[mission].record;
    }

    public int GetNeededStars(int level)
    {
        // Never below 0: a starsToComplete of 9 with 7 stars earned gives 2.
        return Mathf.Max(levelMissions[level].starsToComplete - GetTotalStars(level), 0);
    }

    public int GetTotalStars(int level)
    {
        var list = levelRecords[level].missionRecord;
        int result = 0;
        for (int i = 0; i < list.Count; i++)
        {
            result += list[i].starsScore;
        }

        return result;
    }

    public float GetLevelRecord(int level)
    {
        var list = levelRecords[level].missionRecord;
        float result = 0;
        for (int i = 0; i < list.Count; i++)
        {
            result += list[i].record;
        }

        // Averages the best times; an empty mission list gives 0/0, which is NaN.
        return result / list.Count;
    }

    public void Save()
    {
        PlayerPrefs.SetString("LevelRecord", SerializeToString.XmlSerializeToString(levelRecords));
    }

    public void Load()
    {
        levelRecords = SerializeToString.XmlDeserializeFromString<List<LevelRecord>>(PlayerPrefs.GetString("LevelRecord"));
        // When deserialization yields null, defaults are built and saved.
        if (levelRecords == null)
        {
            CreateDefaultMissions();
        }
    }

    private void CreateDefaultMissions()
    {
        levelRecords = new List<LevelRecord>();
        for (int i = 0; i < levelMissions.Count; i++)
        {
            LevelMissions mission = levelMissions[i];

            LevelRecord record = new LevelRecord();
            // Only level 0 and its first mission start open, and every time field starts at
            // float.MaxValue.
            record.levelRecord = float.MaxValue;
            if (i == 0)
            {
                record.unlocked = true;
            }
            record.missionRecord = new List<LevelRecord.MissionRecord>();

            for (int j = 0; j < mission.missions.Length; j++)
            {
                LevelRecord.MissionRecord missionRecord = new LevelRecord.MissionRecord();
                if (i == 0 && j == 0)
                    missionRecord.interactable = true;
                missionRecord.record = float.MaxValue;
                missionRecord.missionIndex = j;
                record.missionRecord.Add(missionRecord);
            }
            levelRecords.Add(record);
        }
        Save();
    }
}
