/*
 * Rebuilds the marker rows under this transform from itemList. RefreshDisplay returns every
 * current child row to the pool, then takes one pooled row per item, sets it up, and shows
 * NoResult only when the list is empty. EmptyButtons clears both the rows and itemList.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarkerListScrollView : MonoBehaviour
{
    // Inspector
    [SerializeField]
    private SimpleObjectPool buttonObjectPool;
    [SerializeField]
    private GameObject NoResult; // Message when no results are found

	// other script can edit it directly
	[HideInInspector]
	public List<MarkerData> itemList;

    void Start()
    {
        NoResult.SetActive(false);
    }

	public void RefreshDisplay()
	{
        gameObject.SetActive(false);
		RemoveButtons();
		AddButtons();
        gameObject.SetActive(true);
    }

    public void EmptyButtons()
    {
        RemoveButtons();
        while (itemList.Count > 0)
            itemList.RemoveAt(0);
    }

	private void RemoveButtons()
	{
		// Always takes child 0, because unparenting it shifts the others down; the loop ends once
		// no child is left.
		while (transform.childCount > 0) {
			GameObject toRemove = transform.GetChild(0).gameObject;
			toRemove.transform.SetParent(null);
			buttonObjectPool.ReturnObject(toRemove);
		}
	}

	private void AddButtons()
	{
        for (int i = 0; i < itemList.Count; i++)
        {
            MarkerData markerData = itemList[i];

            #region NEW BUTTON
            // Spawn another button
            GameObject newButton = buttonObjectPool.GetObject();
            newButton.transform.SetParent(transform); // Slide list

            // Button component
            MarkerItemScrollView markerListButton = newButton.GetComponent<MarkerItemScrollView>();
            markerListButton.Setup(markerData);
            markerListButton.gameObject.SetActive(true);
            #endregion
        }

        NoResult.SetActive(itemList.Count == 0);
	}
}
