/*
 * Gives a one-time power-up gift on certain tutorial levels. AddPowerUpTutorial maps the current
 * level to a power and looks up its amount. GivePower grants it through CreditsManager unless a
 * prefs key for that power type already exists. A short coroutine then refreshes the HUD counter
 * of the parent object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AddPowerUpInTutorial : MonoBehaviour
{
    GameHUDComponent hud;
    //power, amount
    static Dictionary<Power, int> amountToGive = new Dictionary<Power, int>()
    {
        {Power.AIM, 1},
        {Power.SWAP, 1 },
        {Power.HAMMER, 1},
        {Power.RAINBOW, 3}
    };

    static Dictionary<int, Power> powerToGive = new Dictionary<int, Power>()
{
    {12, Power.RAINBOW},
    {14, Power.SWAP},
    {13, Power.AIM},
    {22, Power.HAMMER}
};

    private void Start()
    {
        hud = transform.parent.GetComponent<GameHUDComponent>();
    }

    public void AddPowerUpTutorial()
    {
        Power power;
        int level = GlobalData.GetCurrentLevel();

        // Levels with no entry give nothing; level 12, for example, yields RAINBOW and then an
        // amount of 3.
        if (powerToGive.TryGetValue(level, out power))
        {
            GivePower(power, amountToGive[power]);
        }
    }

    void GivePower(Power power, int amount)
    {
        // The key is built from the name of the power's PowerType, so powers sharing a type share
        // one once-only flag.
        string powerKey = System.Enum.GetName(typeof(PowerType), power.Type) + "_used_for_tutotial";
        if (!PlayerPrefs.HasKey(powerKey))
        {
            CreditsManager.Instance.GivePowerUp("Gift", "Tutorial", power, amount);
            BasePrefs.Set(powerKey, 1);
            StartCoroutine(UpdateCounter(power.Type));
        }
    }

    IEnumerator UpdateCounter(PowerType power)
    {
        // Waits 0.1 s before asking the HUD to redraw the counter for that power type.
        yield return new WaitForSeconds(0.1f);
        hud.UpdateCounter(power);
    }
}
