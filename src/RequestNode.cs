/*
 * Data for one incoming request: who sent it, the request id used to delete it, whether it is a
 * SEND or ASKFOR, and an optional avatar URL passed to LoadProfileImage.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Facebook.Unity;

public class RequestNode
{
    public OGActionType type;
    public Texture avatar;
    public string requestId = string.Empty;
    public string userId = string.Empty;
    public string name = string.Empty;
    public string avatarUrl = string.Empty;

    public RequestNode(string requestId, string userId, string userName, OGActionType type, string userAvatarUrl = "")
    {
        this.requestId = requestId;
        this.userId = userId;
        name = userName;
        this.type = type;
        avatarUrl = userAvatarUrl;
    }
}
