/*
 * One friend row in the send-lives list: it shows the name and avatar and passes its toggle
 * changes to FBSendLivesDialog, which may reject a selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class FBSendLivesItem : MonoBehaviour
{
    public Text nameText;
    public RawImage avatarImage;
    public Toggle selectToggle;

    public FBSendLivesDialog sendLivesDialog;

    internal string userName;
    internal string userId;

    public void Set(string id, string name)
    {
        nameText.text = userName = name;
        userId = id;

        SocialManager.LoadProfileImage(userId, SetAvatar, null);
    }

    public void SetAvatar(string userId, Texture texture)
    {
        avatarImage.texture = texture;
    }

    public void _SetChecked(bool isChecked)
    {
        selectToggle.isOn = isChecked;
        // When the dialog refuses because no lives are left, the toggle is set back off, so the
        // row never looks chosen while its id is missing from selectedIds.
        if (isChecked)
        {
            if (sendLivesDialog.TrySelect(userId))
            {
                return;
            }
            else
            {
                isChecked = false;
                selectToggle.isOn = isChecked;
                return;
            }
        }
        else
        {
            sendLivesDialog.Deselect(userId);
        }
    }
}
