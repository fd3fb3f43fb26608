/*
 * Shows the inbox of life requests. Show opens the dialog, starts avatar loads and hands the list
 * to MessagesViewScript. Update keeps the count text in step with the view's child count, and
 * disabling the dialog makes BottomLeftCanvas reload the requests.
 */
using DG.Tweening;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class MessagesDialogScript : MonoBehaviour
{
    public MessagesViewScript view;
    public BottomLeftCanvas bottomLeftCanvas;

    public Text messagesCountText;

    private List<RequestNode> requests;
    public TPDialog sendLivesDialog;
    public TPDialog immortal;

    public void Show(List<RequestNode> requestList)
    {
        GetComponent<TPDialog>().ShowDialog(null);
        requests = requestList;
        ShowMessagesOnView(requests);
    }

    public void Update()
    {
        // E.g. 7 rows show "7/100 MESSAGES"; handled rows detach from the view, so the number
        // drops at once.
        messagesCountText.text = view.transform.childCount + "/100 MESSAGES";
    }

    private void ShowMessagesOnView(List<RequestNode> newRequestsList)
    {
        foreach (var user in newRequestsList)
        {
            SocialManager.LoadProfileImage(user.userId, view.SetAvatar, user.avatarUrl);
        }
        view.AddMessages(newRequestsList);
    }

    public void _SendLife()
    {
        // Opens the send-lives dialog only when ShouldDie is true; otherwise the immortal dialog
        // is shown instead.
        if (ImmortalLives.Instance.ShouldDie())
        {
            sendLivesDialog.ShowDialog(null);
        }
        else
        {
            immortal.ShowDialog(null);
        }
    }

    public void OnDisable()
    {
        bottomLeftCanvas.StartLoadingRequests();
    }
}
