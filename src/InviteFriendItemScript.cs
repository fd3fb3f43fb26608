/*
 * One invitable-friend row. Set stores the id and name and finds the SelectFriendsToInviteScript
 * on its parent, and every toggle change is reported to that script.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class InviteFriendItemScript : MonoBehaviour
{
    public Text nameText;
    public RawImage avatarImage;
    public Toggle selectToggle;
    SelectFriendsToInviteScript selectFriendsScript;

    internal string userName;
    internal string userId;
    internal string userAvatarUrl;

    private void OnEnable()
    {
    }

    public void Set(string id, string name)
    {
        nameText.text = userName = name;
        userId = id;
        // The lookup runs in Set, so the row must already be parented under the selector;
        // InviteFriendsView parents rows before calling Set.
        selectFriendsScript = transform.parent.GetComponent<SelectFriendsToInviteScript>();
    }

    public void SetAvatar(Texture2D avatar)
    {
        if (avatar != null)
        {
            avatarImage.texture = avatar;
        }
    }

    public void _SetChecked(bool isChecked)
    {
        selectToggle.isOn = isChecked;
        selectFriendsScript.OnSelectedItem(this);
    }
}
