/*
 * Tracks progress on a list of challenges, saves it as JSON in PlayerPrefs and queues a reward
 * popup for every stage completed. Entries in playerData.data line up by index with challenges and
 * with the int value of ChallengeType. incrementChallenge adds one step to a count-based
 * challenge, at most once per locked type until resetLockedValues runs. checkScore lifts the Score
 * challenge straight to the stage a score reaches. Queued popups play one at a time through
 * showController, and disableAchievementShow and showQueue pause and resume that chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Challenge
{
    public string name;
    public string descriptionBase;
    public bool hasStages;
    public int[] stages;
}

public class AchievementsManager : MonoBehaviour
{
    public int[] levelRewards;
    public Challenge[] challenges;

    public AllChallengeDataJSON playerData;

    public ChallengesPanelController panelController;

    /// <summary>
    /// Jump, Traffic and Bug are counted once each until resetLockedValues rebuilds this; other
    /// types are never locked.
    /// </summary>
    Dictionary<ChallengeType, bool> checkValues;

    Queue<AchievementCompleteData> achievementsToShow;
    public AchievementShowController showController;

    /// <summary>
    /// While false, a closing popup does not start the next one; items wait in the queue for
    /// showQueue.
    /// </summary>
    bool canShow;
    // Start is called before the first frame update
    void Start()
    {
        achievementsToShow = new Queue<AchievementCompleteData>();
        canShow = true;
        // Each popup's close calls onCompleteShowCallback, which is what chains the queued popups.
        showController.onCompleteCallback = onCompleteShowCallback;
        //Load Saved Data
        string dataJSON = PlayerPrefs.GetString("player_challenges",string.Empty);
        // With nothing saved, one zero-progress entry per challenge is written at once.
        if(dataJSON.Length < 1)
        {
            dataJSON = generateInitialData();
            PlayerPrefs.SetString("player_challenges",dataJSON);
        }
        playerData = JsonUtility.FromJson<AllChallengeDataJSON>(dataJSON);

        panelController.setupCells();
    }

    public void disableAchievementShow()
    {
        canShow = false;
    }

    public void showQueue()
    {
        // Only the first item is shown here; the rest follow through onCompleteShowCallback.
        canShow = true;
        if(achievementsToShow.Count > 0)
        {
            showNextAchievement();
        }
    }

    public void onCompleteShowCallback()
    {
        if(achievementsToShow.Count > 0 && canShow)
        {
            showNextAchievement();
        }
    }

    void showNextAchievement()
    {
        AchievementCompleteData data = achievementsToShow.Dequeue();
        showController.show(data.title,data.description,data.reward);
    }

    public void resetLockedValues()
    {
        checkValues = new Dictionary<ChallengeType, bool>();
        checkValues.Clear();
        checkValues.Add(ChallengeType.Jump, false);
        checkValues.Add(ChallengeType.Traffic, false);
        checkValues.Add(ChallengeType.Bug, false);
    }

    string generateInitialData()
    {
        AllChallengeDataJSON dataToSave = new AllChallengeDataJSON();
        dataToSave.data = new ChallengeProgressJSON[challenges.Length];
        for(int x = 0; x < challenges.Length; x++)
        {
            ChallengeProgressJSON newData = new ChallengeProgressJSON();
            newData.currentLevel = 0;
            newData.currentProgress = 0;
            dataToSave.data[x] = newData;
        }
        return JsonUtility.ToJson(dataToSave);
    }

    void saveData()
    {
        PlayerPrefs.SetString("player_challenges",JsonUtility.ToJson(playerData));
    }

    public void incrementChallenge(ChallengeType type)
    {
        if(checkValues == null)
        {
            resetLockedValues();
        }

        if(checkValues.ContainsKey(type))
        {
            if(checkValues[type])
            {
                return;
            }
            else
            {
                checkValues[type] = true;
            }
        }
        int index = (int)type;

        // Progress grows only while below the current stage target. Example: stages {5,10}, level
        // 0, progress 4: progress becomes 5, a LEVEL 1 popup is queued and level becomes 1, so the
        // next five steps count toward 10. At the last stage the level stays, so once its target
        // is met nothing changes.
        if(playerData.data[index].currentProgress < challenges[index].stages[playerData.data[index].currentLevel])
        {
            playerData.data[index].currentProgress += 1;
            if(playerData.data[index].currentProgress >= challenges[index].stages[playerData.data[index].currentLevel])
            {
                //Just Finished a Goal
                AchievementCompleteData newData = new AchievementCompleteData();
                newData.title = challenges[index].name;
                if(challenges[index].hasStages)
                {
                    newData.title = newData.title + " - LEVEL " + (playerData.data[index].currentLevel + 1).ToString();
                }
                // descriptionBase is a format string; {0} receives the stage target.
                newData.description = string.Format(challenges[index].descriptionBase,challenges[index].stages[playerData.data[index].currentLevel]);
                var reward_index = playerData.data[index].currentLevel;
                // Levels past the reward list reuse its last entry, e.g. with three rewards, level
                // 5 pays levelRewards[2].
                if(reward_index >= levelRewards.Length)
                {
                    reward_index = levelRewards.Length - 1;
                }
                newData.reward = levelRewards[reward_index];
                achievementsToShow.Enqueue(newData);

                //Go to the next level
                if(playerData.data[index].currentLevel < challenges[index].stages.Length - 1)
                {
                    playerData.data[index].currentLevel += 1;
                }
            }
            
            saveData();
            
            panelController.updateCell(index);
        }
    }

    public void checkScore(int score)
    {
        Debug.Log("Checking Score");
        int index = (int)ChallengeType.Score;
        int highestAchieved = 0;
        //Get the highest level achieved
        for(int x = 0; x < challenges[index].stages.Length; x++)
        {
            if(challenges[index].stages[x] > score)
            {
                break;
            }
            highestAchieved = x + 1;
        }
        if(highestAchieved > playerData.data[index].currentLevel)
        {
            Debug.Log("Moving Up Score Level");
            //We achieved more levels
            int diff = highestAchieved - playerData.data[index].currentLevel;
            // Queues one popup per level, from the saved level up to but not including
            // highestAchieved, the number of stages met (stages.Length once all are met).
            for(int x = playerData.data[index].currentLevel; x < playerData.data[index].currentLevel + diff; x++)
            {
                var reward_index = x;
                if(reward_index >= levelRewards.Length)
                {
                    reward_index = levelRewards.Length - 1;
                }
                AchievementCompleteData newData = new AchievementCompleteData();
                newData.title = challenges[index].name;
                if(challenges[index].hasStages)
                {
                    newData.title = newData.title + " - LEVEL " + (x + 1).ToString();
                }
                newData.description = string.Format(challenges[index].descriptionBase,challenges[index].stages[x]);
                newData.reward = levelRewards[reward_index];
                achievementsToShow.Enqueue(newData);
            }
            // Level can reach stages.Length here, one past incrementChallenge's cap at the last
            // index.
            playerData.data[index].currentLevel = highestAchieved;            
            saveData();
        }

        // Progress always takes the latest score, even a lower one, and is saved only when a level
        // was gained.
        playerData.data[index].currentProgress = score;
        panelController.updateCell(index);
    }
}
