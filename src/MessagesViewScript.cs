/*
 * Scrollable list of request rows. AddMessages instantiates rows, resizes the grid for two columns
 * and fills the new rows in reverse. SetAvatar matches rows by user id, and disabling the view
 * destroys every row. Rows call back into MaxLives and ImmortalLivesShowDialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Facebook.Unity;

public class MessagesViewScript : MonoBehaviour
{
    public GameObject itemPref;
    public MaxLivesDialog maxLivesDialog;
    public TPDialog immortal;

    private List<MessagesItemSript> nodes = new List<MessagesItemSript>();

    public void SetAvatar(string userId, Texture2D texture)
    {
        bool foundItem = false;
        foreach (var n in nodes)
        {
            // Rows destroyed by RemoveMessage stay in nodes but compare equal to null, so they are
            // skipped.
            if (n == null)
                continue;

            if (!userId.Equals((n.userId)))
                continue;

            foundItem = true;
            n.SetAvatar(texture);
        }

        if (!foundItem)
        {
            Debug.LogWarning("Can't find node with id " + userId);
        }
    }

    public void AddMessages(List<RequestNode> newRequestsList)
    {
        for (int i = 0; i < newRequestsList.Count; i++)
        {
            GameObject row = GameObject.Instantiate(itemPref);
            row.transform.parent = transform;
            row.transform.localScale = Vector3.one;
            nodes.Add(row.GetComponent<MessagesItemSript>());
        }
        RectTransform rt = GetComponent<RectTransform>();
        GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
        // E.g. 3 rows give 3 / 2 + 1 = 2 cell heights.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, (grid.cellSize.y + grid.spacing.y) * (nodes.Count / 2 + 1));

        AddNodes(newRequestsList);
    }

    private void AddNodes(List<RequestNode> n)
    {
        for (int i = 0; i < n.Count; i++)
        {
            // Only the rows just created are filled, in reverse, so the first request lands on the
            // last new row.
            nodes[nodes.Count - i - 1].Set(n[i].userId, n[i].name, n[i].requestId, n[i].type);
            nodes[nodes.Count - i - 1].gameObject.SetActive(true);
        }
    }

    private void OnDisable()
    {
        for (int i = transform.childCount; i > 0; i--)
        {
            Destroy(transform.GetChild(i - 1).gameObject);
        }
        nodes.Clear();
        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, 0);
    }

    public void MaxLives()
    {
        maxLivesDialog.FbApplyLifeText();
    }

    public void ImmortalLivesShowDialog()
    {
        // The immortal dialog is shown only when ShouldDie is false; otherwise nothing happens.
        if (ImmortalLives.Instance.ShouldDie())
        {}
        else
        {
            immortal.ShowDialog(null);
        }
    }
}
