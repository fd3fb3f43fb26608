/*
 * Keeps the gate list in a static cache that is loaded lazily from the 'GateData' key, built by
 * GatesInit from scene gates and written back through BasePrefs. Lookups by level take the lower
 * bound from a fixed 25 levels per gate and the upper bound from each gate's Levels. A 24-hour
 * time trigger plus a notification announces opened gates.
 */
using UnityEngine;
using System.Collections.Generic;

public class GatePrefs : BasePrefs
{
    private static List<GateData> _gateList = new List<GateData>();
    public static TimeTrigger trigger = new TimeTrigger("GateTrigger");

    private static readonly int levelsPerGate = 25;

    public static List<GateData> GateList
    {
        get
        {
            // An empty cache is reloaded on each access, so an empty stored list is read again
            // every time.
            if (_gateList.Count == 0)
            {
                _gateList = GetGateList();
            }
            return _gateList;
        }
    }

    private static List<GateData> GetGateList()
    {
        if (PlayerPrefs.HasKey("GateData"))
        {
            return Get<List<GateData>>("GateData");
        }
        else
        {
            // With no stored list, the empty cache is returned unchanged, and GateList stays empty
            // until GatesInit fills it.
            return _gateList;
        }
    }

    public static List<GateData> LoadList()
    {
        return Get<List<GateData>>("GateData");
    }

    public static GateData GetCurrentByLevelNumber(int levelNumber)
    {
        foreach (GateData gate in GateList)
        {
            // The range is ((Number - 1) × 25, Levels], so gate 2 with Levels 50 holds levels 26
            // to 50.
            if (levelNumber > ((gate.Number - 1) * levelsPerGate) && levelNumber <= gate.Levels)
            {
                return gate;
            }
        }

        // Falls back to the first gate when no range matches, which needs at least one gate in the
        // list.
        return GateList[0];
    }

    public static GateData GetCurrentGate(int gateNumber)
    {
        foreach (GateData gate in GateList)
        {
            if (gateNumber == gate.Number)
            {
                return gate;
            }
        }
        return null;
    }

    public static void SaveGateList()
    {
        Set("GateData", GateList);
    }

    public static void GatesInit(GatesScript[] gatesList)
    {
        int i = 1;
        foreach (GatesScript gate in gatesList)
        {
            GateData gateData = new GateData();
            gateData.Levels = gate.lastLevelNumber;
            gateData.Stars = gate.starsToContinue;
            gateData.State = gate.state;
            gateData.Number = i++;
            // Appends to the cache, numbering from 1 in array order; entries already cached are
            // kept.
            _gateList.Add(gateData);
        }

        SaveGateList();
    }

    //Triggers
    public static void StartGateTrigger()
    {
        // Starts only while no 'GateTrigger' key exists; StopGateTrigger deletes that key, so a
        // later call can start it again.
        if (!PlayerPrefs.HasKey("GateTrigger"))
        {
            trigger.AddHours(24);
            NotificationManager.Instance.GateOpenedNotification();
        }
    }

    public static void StopGateTrigger()
    {
        PlayerPrefs.DeleteKey("GateTrigger");
        // Cancels the gate-opened notification.
        NotificationManager.Instance.CancelNotification((int)NotificationType.GatesOpened);
    }
}
