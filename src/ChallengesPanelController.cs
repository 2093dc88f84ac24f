/*
 * Builds and animates a scrolling list of challenge rows, one per entry in the achievements
 * manager's challenges, each filled from the matching player progress data. setupCells must run
 * before hideAllCells or either cell animation, because it allocates the array they walk. Showing
 * mutes the siren and plays the panel's "Show" animation. Hiding collapses the rows in reverse
 * order, and only the row at index 0 plays the "Hide" animation once it has collapsed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

/// <summary>
/// Serializable progress record holding a stage index and a count toward that stage.
/// </summary>
[System.Serializable]
public class ChallengeProgressJSON
{
    public int currentLevel;
    public int currentProgress;
}

public class ChallengesPanelController : MonoBehaviour
{
    public Color startProgressColor;
    public Color midProgressColor;
    public Color endProgressColor;

    /// <summary>
    /// x is the fill bar width at 0% progress and y is the width at 100%; updateCell lerps between
    /// them.
    /// </summary>
    public Vector2 progressSizeRange;

    public ChallengeCell prefabCell;
    ChallengeCell[] challengeCells;

    public ScrollRect scrollRect;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void show()
    {
        // The siren stays muted while the panel is up, and hide unmutes it.
        AudioManager.instance.muteSiren(true);

        gameObject.SetActive(true);

        GetComponent<Animator>().Play("Show");
    }

    public void hide()
    {
        AudioManager.instance.muteSiren(false);

        startCellAnimationReverse();
    }

    public void hideAllCells()
    {
        foreach (ChallengeCell c in challengeCells)
        {
            // A zero Y scale collapses each row vertically, which is the same start scale the
            // forward animation grows from.
            c.cellRect.localScale = new Vector3(1.0f, 0.0f, 1.0f);
        }
    }

    public void startCellAnimation()
    {
        // A vertical value of 1 scrolls the list to its top before the rows grow in.
        scrollRect.normalizedPosition = Vector2.one;

        float delayOffset = 0.1f;

        for (int i = 0; i < challengeCells.Length; i++)
        {
            // Each row starts 0.1 s after the previous one, so the row at index 5 waits 0.5 s.
            StartCoroutine(animateCell(challengeCells[i], (i * delayOffset)));
        }
    }

    public void startCellAnimationReverse()
    {
        float delayOffset = 0.05f;

        int count = 0;

        // Rows collapse from last to first in 0.05 s steps. With 4 rows, index 0 starts last at
        // 0.15 s, and because every row takes the same time it also finishes last, so it is the
        // one flagged to play Hide.
        for (int i = (challengeCells.Length - 1); i >= 0 ; i--)
        {
            StartCoroutine(animateCell(challengeCells[i], (count * delayOffset), true, (i == 0)));

            count++;
        }
    }

    /// <summary>
    /// Re-applies the same scroll position every frame for `time` seconds of scaled time, then sets
    /// it once more after the loop ends.
    /// </summary>
    private IEnumerator keepScrollAtPosition(Vector2 normalizedPosition, float time)
    {
        for (float i = 0.0f; i <= time; i += Time.deltaTime)
        {
            scrollRect.normalizedPosition = normalizedPosition;

            yield return null;
        }

        scrollRect.normalizedPosition = normalizedPosition;
    }

    private IEnumerator animateCell(ChallengeCell cell, float delay, bool reverse = false, bool isEnd = false)
    {
        // A realtime wait keeps the stagger delays independent of Time.timeScale.
        yield return new WaitForSecondsRealtime(delay);

        Vector3 startScale = new Vector3(1.0f, 0.0f, 1.0f);
        Vector3 endScale = Vector3.one;

        if (reverse)
        {
            endScale = startScale;
            startScale = Vector3.one;
        }

        float animationTime = 0.2f;

        // i advances by deltaTime/0.2, so the scale change takes about 0.2 s of scaled time. The
        // assignment after the loop snaps to endScale because i usually stops short of exactly 1.
        for (float i = 0.0f; i <= 1.0f; i += (Time.deltaTime/animationTime))
        {
            cell.cellRect.localScale = Vector3.Lerp(startScale, endScale, i);

            yield return null;
        }

        cell.cellRect.localScale = endScale;

        // Only the row flagged as the end plays Hide, so the animation starts once, after the last
        // row has collapsed.
        if (isEnd)
        {
            GetComponent<Animator>().Play("Hide");
        }

    }

    /// <summary>
    /// The prefab itself serves as row 0, and each further challenge gets a clone under the same
    /// parent, so the row count equals the challenge count.
    /// </summary>
    public void setupCells()
    {
        challengeCells = new ChallengeCell[GameController.instance.achievementsManager.challenges.Length];

        for (int i = 0; i < GameController.instance.achievementsManager.challenges.Length; i++)
        {
            if (i == 0)
            {
                challengeCells[i] = prefabCell;
            }
            else
            {
                GameObject cell = Instantiate(prefabCell.gameObject, prefabCell.transform.parent);

                challengeCells[i] = cell.GetComponent<ChallengeCell>();
            }

            updateCell(i);
        }
    }

    public void updateCell(int index)
    {
        int currentProgress = GameController.instance.achievementsManager.playerData.data[index].currentProgress;

        // The score challenge saves stages.Length once every stage is met, so the row stays on the last stage.
        int currentLevel = Mathf.Min(GameController.instance.achievementsManager.playerData.data[index].currentLevel, GameController.instance.achievementsManager.challenges[index].stages.Length - 1);


        int progressNeeded = GameController.instance.achievementsManager.challenges[index].stages[currentLevel];

        // 3 of 10 gives 0.3. Mathf.Lerp clamps its t, so progress above the target still fills
        // only to the maximum width.
        float percentage = (float)currentProgress / progressNeeded;

        ChallengeCell cell = challengeCells[index];

        string titleString = GameController.instance.achievementsManager.challenges[index].name;

        if (GameController.instance.achievementsManager.challenges[index].hasStages)
        {
            titleString += " - LEVEL " + (currentLevel + 1).ToString();
        }


        cell.titleText.text = titleString;

        cell.descriptionText.text = string.Format(GameController.instance.achievementsManager.challenges[index].descriptionBase, progressNeeded);

        cell.progressFill.sizeDelta = new Vector2(Mathf.Lerp(progressSizeRange.x, progressSizeRange.y, percentage), cell.progressFill.sizeDelta.y);

        // The completion text shows only on the last stage and only when progress equals the
        // target exactly; in every other case the row shows "progress/target".
        if (currentLevel >= (GameController.instance.achievementsManager.challenges[index].stages.Length - 1) && currentProgress == progressNeeded)
        {
            cell.progressText.text = "SUCCESS YOU DA BEST";
        }
        else
        {
            cell.progressText.text = currentProgress.ToString() + "/" + progressNeeded.ToString();
        }

        Color progressFillColor;

        // A two-segment gradient: 0.3 maps to 0.6 of the way from start to mid, and 0.75 maps to
        // 0.5 of the way from mid to end.
        if (percentage < 0.5f )
        {
            progressFillColor = Color.Lerp(startProgressColor, midProgressColor, percentage / 0.5f);
        }
        else
        {
            progressFillColor = Color.Lerp(midProgressColor, endProgressColor, (percentage - 0.5f) / 0.5f);
        }


        cell.progressFillImage.color = progressFillColor;
    }
}
