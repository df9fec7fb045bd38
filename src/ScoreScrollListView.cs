using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Leaderboard list for either visitors or teams.
/// </summary>
public class ScoreScrollListView : MonoBehaviour
{
    // other script can edit it directly
    [HideInInspector]
    public List<ScoreData> itemList;
    [SerializeField]
    private GameObject SpecialFirstItemPrefab; // item for the 3 first players
    [SerializeField]
    private SimpleObjectPool buttonObjectPool;

    public void RefreshDisplay(bool isScoreTeam = false)
    {
        gameObject.SetActive(false);
        RemoveButtons(); // qu'on en ai besoin ou pas
        AddButtons(isScoreTeam);
        gameObject.SetActive(true);
    }

    public void EmptyButtons()
    {
        // Stays hidden until the next RefreshDisplay.
        gameObject.SetActive(false);
        RemoveButtons();
        while (itemList.Count > 0)
            itemList.RemoveAt(0);
    }

    private void RemoveButtons()
    {
        while (transform.childCount > 0)
        {
            GameObject toRemove = transform.GetChild(0).gameObject;
            toRemove.transform.SetParent(null);
            buttonObjectPool.ReturnObject(toRemove);
        }
    }

    private void AddButtons(bool isScoreTeam)
    {
        int start = 0;
        // Special only for visitor, and if at least 3 scores
        if (itemList.Count >= 3 && !isScoreTeam)
        {
            ScoreData[] datas = new ScoreData[3] { itemList[0], itemList[1], itemList[2] };
            //CREATE SPECIAL 3 FIRST
            // 1 - spawn another scripts with 3 objects in :)
            GameObject newSpecial = GameObject.Instantiate(SpecialFirstItemPrefab, transform); // new GameObject
            ScoreItemScrollView scoreBehaviorSp = newSpecial.GetComponent<ScoreItemScrollView>();
            scoreBehaviorSp.Setup(datas);
            scoreBehaviorSp.gameObject.SetActive(true);
            start = 3; // for loop start
        }

        // Rest
        for (int i = start; i < itemList.Count; i++)
        {
            ScoreData score = itemList[i];
            #region NEW BUTTON
            // Spawn another button
            GameObject newButton = buttonObjectPool.GetObject();
            newButton.transform.SetParent(transform); // Slide list

            // Button component
            ScoreItemScrollView scoreBehavior = newButton.GetComponent<ScoreItemScrollView>();
            // i is the list index, which the team background uses to pick a sprite.
            scoreBehavior.Setup(score, isScoreTeam, i);
            scoreBehavior.gameObject.SetActive(true);
            #endregion
        }
    }
}
