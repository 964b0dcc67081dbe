/*
 * Keeps a persistent list of active quests and their progress, saved in PlayerPrefs under per-slot
 * "QuestN" keys. One instance survives scene loads. On the first start of each calendar day it
 * tops the list up to the pool size with weighted random picks. Gameplay reports progress by quest
 * type. Finishing a quest grants orbs, removes the quest, resaves every slot and may raise the
 * player's level. ActiveQuests and QuestProgresses are parallel lists and must always change
 * together.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class QuestManager : MonoBehaviour
{
    public static QuestManager Instance;

    public bool IntroMode;
    public AudioSource QuestCompleted;
    public int PoolSize = 2;
    [HideInInspector]
    public List<Quest> ActiveQuests = new List<Quest> ();
    [HideInInspector]
    public List<int> QuestProgresses = new List<int> ();
    

    void Start ()
    {
        // Only one manager is kept, and any later copy destroys itself.
        if (Instance != null)
        {
            // The scene's mode is handed on to the manager that lives on, so the intro gives no quests.
            Instance.IntroMode = IntroMode;
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(this);
        Load();

        // DayOfYear stays below 1000, so each day gets its own number: day 45 of year Y gives
        // Y*1000+45.
        var dayIndex = DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear;
        int lastDayIndex = PlayerPrefs.GetInt("DayIndex", 0);
        // Load has already run, so today's fill only adds quests until the pool is full and keeps
        // unfinished ones.
        if (dayIndex != lastDayIndex)
        {
            FillQuestPool();
            PlayerPrefs.SetInt("DayIndex", dayIndex);
        }
    }

    void Load()
    {
        // The boost pack and a watched ad add quests beyond PoolSize; the list ends at the first -1.
        for (int i = 0; ; i++)
        {
            int numInArray = PlayerPrefs.GetInt("Quest" + i + "Num", -1);
            if (numInArray == -1) break;
            // The stored value is an index into ItemsAsset.Instance.Quests.
            ActiveQuests.Add (ItemsAsset.Instance.Quests[numInArray]);
            QuestProgresses.Add(PlayerPrefs.GetInt("Quest" + i + "Prog", 0));
        }
    }

    public void FillQuestPool ()
    {
        var poolSize = PoolSize;
        // The boost pack raises the target by one. A list already longer than the target, for
        // example after AddOneQuest, gets nothing added.
        if (GameData.Instance.BoostPackBought) poolSize++;
        while (ActiveQuests.Count < poolSize)
        {
            ActiveQuests.Add(GetRandomQuestToGive ());
            QuestProgresses.Add (0);
        }
        SaveAll ();
    }

    /// <summary>
    /// Adds one quest regardless of how full the pool already is.
    /// </summary>
    public void AddOneQuest ()
    {
        ActiveQuests.Add(GetRandomQuestToGive());
        QuestProgresses.Add(0);
        SaveAll();
    }
    
    Quest GetRandomQuestToGive ()
    {
        // Builds running totals of the weights. A quest whose type is already active, or whose
        // condition is unmet, gets zero weight, so no type is given twice.
        float[] probabilities = new float[ItemsAsset.Instance.Quests.Length];
        for (int i = 0; i < probabilities.Length; i++)
        {
            Quest quest = ItemsAsset.Instance.Quests[i];
            if (GetActiveQuestIndexByType(quest.Type) != -1)
            {
                probabilities[i] = 0;
            }
            else if (quest.Condition != null && !quest.Condition.IsFulfilled())
            {
                probabilities[i] = 0;
            }
            else
            {
                probabilities[i] = quest.ProbabilityToGive;
            }

            if (i > 0) probabilities[i] += probabilities[i - 1];
        }
        float randomValue = Random.Range (0, probabilities[probabilities.Length - 1]);
        for (int i = 0; i < probabilities.Length; i++)
        {
            // Picks the first index whose running total reaches the roll. Weights 2, 0, 3 give
            // totals 2, 2, 5, and a roll of 2.5 picks index 2.
            if (randomValue <= probabilities[i])
            {
                return ItemsAsset.Instance.Quests[i];
            }
        }
        Debug.LogError ("Quest selection failure");
        return null;
    }
    
    int GetActiveQuestIndexByType (QuestType type)
    {
        for (int i = 0; i < ActiveQuests.Count; i++)
        {
            if (ActiveQuests[i].Type == type)
            {
                return i;
            }
        }
        return -1;
    }

    public void IncreaseProgress(QuestType type, int amount = 1)
    {
        if (IntroMode) return;
        // Only the first active quest of that type advances, and IntroMode ignores all progress.
        int index = GetActiveQuestIndexByType (type);
        if (index == -1) return;
        QuestProgresses[index] += amount;
        // Progress is written at once, so it survives a quit before the quest is completed.
        PlayerPrefs.SetInt("Quest" + index + "Prog", QuestProgresses[index]);
        if (QuestProgresses[index] >= ActiveQuests[index].RequiredProgress)
        {
            //Quest complete!
            GameData.Instance.ExpirienceOrbs += ActiveQuests[index].Reward;

            string localizedDescription = ActiveQuests[index].LocalizedDescription;
            string message = string.Format(Localizer.Get("You've completed \"{0}\" quest!"), localizedDescription);
            MessagesManager.Instance.ShowMessage(message);

            QuestCompleted.Play();

            // Removing a quest shifts later slots down, so SaveAll rewrites every slot and the
            // terminator.
            ActiveQuests.RemoveAt(index);
            QuestProgresses.RemoveAt(index);
            SaveAll();
            
            // A completion raises at most one level, because IncreaseLevelIfNeeded checks only
            // once.
            IncreaseLevelIfNeeded();
        }
    }

    public void IncreaseLevelIfNeeded ()
    {
        int required = GameData.Instance.OrbsRequiredForLevelUp();
        if (GameData.Instance.ExpirienceOrbs >= required)
        {
            
            // Extra orbs carry over: 130 orbs with 100 required leaves 30 and adds one level.
            GameData.Instance.ExpirienceOrbs -= required;
            GameData.Instance.Level++;
            int reward = GameData.Instance.CoinsForAchieveingLevel();
            GameData.Instance.Coins += reward;

            var data = new Dictionary<string,object> ();
            data.Add("level", GameData.Instance.Level);
            UnityEngine.Analytics.Analytics.CustomEvent("levelReached", data);

            if (GooglePlayGamesManager.Instance != null)
            {
                GooglePlayGamesManager.Instance.PostScore(Leaderboard.HighestLevel, GameData.Instance.Level);
            }

            if (GameData.Instance.Level >= 10 && GooglePlayGamesManager.Instance != null)
            {
                GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.Win);
            }

            string message = string.Format(Localizer.Get("You've reached level {0}!"), GameData.Instance.Level);
            MessagesManager.Instance.ShowMessage(message);

            message = string.Format(Localizer.Get("Level reward: {0} coins"), reward);
            MessagesManager.Instance.ShowMessage(message);
        }
    }

    public void EndGame()
    {
        for (int i = 0; i < ActiveQuests.Count; i++)
        {
            // Only quests flagged ResetEveryGame lose their progress at game end. Other quests
            // keep accumulating across games.
            if (ActiveQuests[i].ResetEveryGame)
            {
                QuestProgresses[i] = 0;
                PlayerPrefs.SetInt("Quest" + i + "Prog", QuestProgresses[i]);
            }
        }
    }
    
    public void SaveAll ()
    {
        // The loop runs one slot past the end to write -1 as the terminator that Load stops at.
        // Slots beyond it remain in PlayerPrefs but are never read.
        for (int i = 0; i <= ActiveQuests.Count; i++)
        {
            if (i < ActiveQuests.Count)
            {
                PlayerPrefs.SetInt("Quest" + i + "Num", ActiveQuests[i].NumInArray);
                PlayerPrefs.SetInt("Quest" + i + "Prog", QuestProgresses[i]); 
            }
            else
            {
                PlayerPrefs.SetInt("Quest" + i + "Num", -1);
            }
            
        }
    }

    /// <summary>
    /// i must be a valid index. The remaining quests shift down and are saved again.
    /// </summary>
    public void SkipQuest (int i)
    {
        ActiveQuests.RemoveAt(i);
        QuestProgresses.RemoveAt(i);
        SaveAll ();
    }
}
