/*
 * A reward entry tied to an invite count. It shows progress as current/target and grants addCount
 * of a power-up once. It marks the grant in PlayerPrefs under its own name so the reward is not
 * given again.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Soomla.Store;

public class InviteFriendPowerupItemView : MonoBehaviour
{
    /// <summary>
    /// Also used as the PlayerPrefs key, so two items with the same name share one claimed flag.
    /// </summary>
    public string name;
    public int countToGet;
    public int addCount;
    public PowerType powerType;

    public Text countText;

    public void UpdateValues(int currentCount)
    {
            // E.g. 3 invites toward a target of 5 shows "3/5".
            countText.text = string.Format("{0}/{1}", currentCount, countToGet);
    }

    public bool IsSurpriseGeted()
    {
        return PlayerPrefs.HasKey(name);
    }

    public void GiveSurprise()
    {
        CreditsManager.Instance.GivePowerUp("Gift", "InviteFriends", SelectType(powerType), addCount);
        PlayerPrefs.SetInt(name, 1);
    }

    public Power SelectType(PowerType type)
    {
        switch (type)
        {
            case PowerType.AIM:
                {
                    return Power.AIM;
                }
            case PowerType.HAMMER:
                {
                    return Power.HAMMER;
                }
            case PowerType.SWAP:
                {
                    return Power.SWAP;
                }
            case PowerType.RAINBOW:
                {
                    return Power.RAINBOW;
                }
        }
        // A PowerType without a case here maps to null, and that null is what GiveSurprise passes
        // on.
        return null;
    }
}
