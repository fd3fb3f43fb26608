/*
 * Routes player power-ups. SelectPower sends aim and swap to the arrow and shooter and rainbow to
 * the dwarf's bubble. For god powers it stores the power as the single selection and hands the
 * matching ability type to the dwarf. A static instance set in Awake gives other code access, and
 * two callbacks announce any power use and god activation.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class PowerManager : MonoBehaviour
{
    [SerializeField]
    DwarfController dwarf;
    [SerializeField]
    ArrowController arrow;
    [SerializeField]
    public ShootController shoot;
    [SerializeField]
    GodButton[] godButton;
    List<PowerType> selectedPowers = new List<PowerType>();

    /// <summary>
    /// Both callbacks start as empty lambdas, so they can be invoked without a null check.
    /// </summary>
    public System.Action OnGodUsed = () => { };

    private Action onGodActivated = () => { };

    public event System.Action OnGodActivated
    {
        add
        {
            onGodActivated += value;
        }
        remove
        {
            onGodActivated -= value;
        }
    }


    static PowerManager _instance;

    public static PowerManager Instance
    {
        get { return _instance; }
        // The setter does nothing, so only Awake assigns the instance, and the last PowerManager
        // to wake replaces any earlier one.
        private set
        {
        }
    }

    public bool IsPowerSelected { get; set; }

    void Awake()
    {
        PowerManager._instance = this;
    }

    public bool CanUsePower()
    {
        return dwarf.HasBubble();
    }

    public void SelectPower(PowerType power)
    {
        // Fires for every power before the switch, including AIM and SWAP, which leave
        // IsPowerSelected unchanged.
        this.OnGodUsed();

        switch (power)
        {
            case PowerType.AIM:
                arrow.EnableAim();
                break;
            case PowerType.SWAP:
                shoot.EnableExtraSwap();
                break;
            case PowerType.RAINBOW:
                IsPowerSelected = true;
                dwarf.ChangeBubble(17);
                break;
            default:
                IsPowerSelected = true;
                onGodActivated();

                // Clearing first means the list never holds more than one power when GetPowerType
                // reads its first entry.
                selectedPowers.Clear();
                selectedPowers.Add(power);
                
                UpdatePower();
                break;
        }
    }

    public void UnSelectPower(PowerType power)
    {
        selectedPowers.Remove(power);
        UpdatePower();
    }

    void UpdatePower()
    {
        // An empty selection, the usual result of UnSelectPower, applies nothing.
        if (selectedPowers.Count < 1) { return; }

        dwarf.UseAbility(GetPowerType());
    }

    Type GetPowerType()
    {
        switch (selectedPowers[0])
        {
            case PowerType.BLUE_GOD:
                return typeof(BlueDwarfGod);
            case PowerType.GREEN_GOD:
                return typeof(GreenDwarfGod);
            case PowerType.RED_GOD:
                return typeof(RedDwarfGod);
            case PowerType.YELLOW_GOD:
                return typeof(YellowDwarfGod);
            case PowerType.HAMMER:
                return typeof(WhiteGod);
            // Any power without a listed ability yields null, which UpdatePower still passes to
            // the dwarf.
            default:
                return null;
        }
    }

    public void DisabledBubble () {
        IsPowerSelected = false;
         this.dwarf.SetBubble(null);
    }

    GodButton FindButton(PowerType type)
    {
        foreach (GodButton button in godButton)
        {
            if ((int)type == button.GetPowerUpType())
            {
                return button;
            }
        }

        return null;
    }

    public void ApplyGodCombo(PowerType powerType, int count)
    {
        // The power type must have a matching button, since FindButton returns null when none
        // matches.
        FindButton(powerType).AddCombo(count);
    }




}
