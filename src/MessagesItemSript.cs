/*
 * One inbox row for a life request. Set picks the text and button label from the request type.
 * _Collect either accepts a sent life or answers a request for a life by sending one. A handled
 * row deletes its request through SocialManager and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;

public class MessagesItemSript : MonoBehaviour
{
    public string userId;
    public string userName;
    public string userRequestId;
    public OGActionType requestType;
    public RawImage avatarImage;
    public Text messageText;
    public Text buttonText;

    public void Set(string id, string name, string requestId, OGActionType type)
    {
        userId = id;
        userName = name;
        userRequestId = requestId;
        requestType = type;

        string textToSet;
        string buttonTextToSet;

        switch (type)
        {
            case OGActionType.ASKFOR:
                textToSet = name + " asked you for a life";
                buttonTextToSet = "SEND";
                break;
            case OGActionType.SEND:
                textToSet = name + " sent you a life";
                buttonTextToSet = "ACCEPT";
                break;
            default:
                // Only ASKFOR and SEND are handled; any other type throws.
                throw (new ArgumentNullException("type " + type + " should not be here"));
        }

        messageText.text = textToSet;
        buttonText.text = buttonTextToSet;
    }

    public void SetAvatar(Texture2D avatar)
    {
        if (avatar != null)
        {
            avatarImage.texture = avatar;
        }
    }

    public void _Collect()
    {
        if(requestType == OGActionType.SEND)
        {

            // A gift is accepted only below 5 lives, e.g. 4 becomes 5 and the row is removed; at 5
            // or more the row stays and the view shows the max-lives message.
            if (LifeManager.instance.getCurrentLife() < 5)
            {
                LifeManager.instance.GiveOne("Gift", "SendFriend");
                RemoveMessage();
            }
            else if (LifeManager.instance.getCurrentLife() >= 5)
            {
                transform.parent.GetComponent<MessagesViewScript>().MaxLives(); 
            }
        }
        else if(requestType == OGActionType.ASKFOR)
        {
            SendLife();
        }
    }

    private void RemoveMessage()
    {
        SocialManager.GetInstance().DeleteAllRequests(new string[] { userRequestId });
        // Detached so the parent's child count, shown as the message counter, drops right away,
        // before the row is destroyed at the end of the frame.
        transform.parent = null;
        Destroy(gameObject);
    }

    public void SendLife()
    {
        // The immortal dialog appears first when the player is immortal, and the send is still
        // attempted afterwards.
        transform.parent.GetComponent<MessagesViewScript>().ImmortalLivesShowDialog();
        // At least one life is needed to send; with none, the row stays.
        if (LifeManager.instance.getCurrentLife() > 0)
        {
            SocialManager.GetInstance().SendLife(new string[] { userId }, SendLifeCallBack);
        }
        else
        {
            Debug.Log("No more life");
        }
    }

    public void SendLifeCallBack(bool isSucces)
    {
        // One life is taken and the row removed only on success; after a failure the row stays so
        // it can be tried again.
        if (isSucces)
        {
            LifeManager.instance.TakeLife(1, "Facebook", "SendLives");
            RemoveMessage();
        }
    }
}
