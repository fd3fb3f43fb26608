/*
 * Invite flow variant that opens a gate once a single returned invite batch holds at least ten
 * ids; it saves no invite history and replaces the base enable step with nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class InviteFriendsForOpenGate : InviteFriendsScript
{
    [SerializeField]
    private OpenGateScript openGateScript;

    public override void CheckInvitedFriendsAndSave(string invitedFriendsNow)
    {
        List<string> allInvitedFriends = new List<string>();
        allInvitedFriends.AddRange(invitedFriendsNow.Split(','));

        if (allInvitedFriends.Count >= 10)
        {
            openGateScript.OpenGate();
        }
    }

    public override void OnEnable()
    {

    }
}
