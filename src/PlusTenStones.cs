/*
 * Button offering ten more shots. It is hidden at start and shown only while the game is running
 * and 1 to 10 shots remain; a click reports its serialized type value through OnButtonClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlusTenStones : MonoBehaviour
{
    [SerializeField]
    private int type;

    [SerializeField]
    private Image image;

    [SerializeField]
    private Game game;

    [SerializeField]
    private GameplayController gamePlay;

    public System.Action<int> OnButtonClick = (int a) => { };

    public void Awake()
    {
        gameObject.SetActive(false);

        // Subscribes even though the object was just deactivated, so it keeps reacting to shot
        // changes while hidden.
        game.OnRemainShootChange += GameRemainShootChange;
    }

    public void ButtonClick()
    {
        OnButtonClick(type);
    }

    public void GameRemainShootChange(int newValue)
    {
        if (gamePlay.gameEnded)
        {
            HideStones();
        }
        else
        {
            // For example, 10 shots shows it, while 11 or 0 hides it.
            gameObject.SetActive(newValue <= 10 && newValue > 0);
        }
    }

    public int GetTenStones()
    {
        return this.type;
    }

    public void AddTenStones()
    {
        game.RemainShoot += 10;
    }

    internal void HideStones()
    {
        gameObject.SetActive(false);
    }    
}
