/*
 * Builds the invitable-friends grid. AddFriends instantiates one row per new friend, grows the
 * content height for a two-column layout and then fills the new rows. SetAvatar routes loaded
 * images to rows by user id, and disabling the view destroys every row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class InviteFriendsView : MonoBehaviour
{
    public GameObject itemPref;

    private List<InviteFriendItemScript> nodes = new List<InviteFriendItemScript>();

    public void AddFriends(List<Node> newFriendsList)
    {
        for (int i = 0; i < newFriendsList.Count; i++)
        {
            GameObject row = GameObject.Instantiate(itemPref);
            row.transform.parent = transform;
            row.transform.localScale = Vector3.one;
            nodes.Add(row.GetComponent<InviteFriendItemScript>());
        }
        RectTransform rt = GetComponent<RectTransform>();
        GridLayoutGroup grid = GetComponent<GridLayoutGroup>();
        // The height counts two cells per line plus one spare line: 5 rows gives 5 / 2 + 1 = 3
        // cell heights.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, (grid.cellSize.y + grid.spacing.y) * (nodes.Count / 2 + 1));

        AddNodes(newFriendsList);
    }

    public void SetAvatar(string userId, Texture2D texture)
    {
        bool foundItem = false;
        foreach (var n in nodes)
        {
            if (n == null)
            {
                continue;
            }

            if (!userId.Equals((n.userId)))
            {
                continue;
            }

            foundItem = true;
            n.SetAvatar(texture);
        }

        if (!foundItem)
        {
            Debug.LogWarning("Can't find node with id " + userId);
        }
    }

    private void OnDisable()
    {
        // Counts down so the remaining GetChild indexes stay valid; the height is then reset to
        // zero for the next opening.
        for (int i = transform.childCount; i > 0; i--)
        {
            Destroy(transform.GetChild(i - 1).gameObject);
        }
        nodes.Clear();
        GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.x, 0);
    }

    private void AddNodes(List<Node> n)
    {
        for (int i = 0; i < n.Count; i++)
        {
            // Fills only the rows just created, in reverse: with 3 new friends the last row gets
            // n[0] and the third-from-last gets n[2], so order within a batch is flipped.
            nodes[nodes.Count - i - 1].Set(n[i].id, n[i].name);
            nodes[nodes.Count - i - 1].gameObject.SetActive(true);
        }
    }
}
