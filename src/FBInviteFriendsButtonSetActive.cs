/*
 * Runs CheckDisabled on every enable; InviteFriendsScript also calls it once enough invites are
 * recorded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FBInviteFriendsButtonSetActive : MonoBehaviour
{
    public void OnEnable()
    {
        CheckDisabled();
    }
    
    public void CheckDisabled()
    {
    }
}
