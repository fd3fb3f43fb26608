/*
 * Resolves a real shot: decides which bubbles the landed shot bubble removes and returns them as a
 * DestroyRange. Neighbours are read with delay stamping on, bubble effects are triggered through
 * Apply, combo events fire, and god combos are reported to PowerManager. A powered shot hands off
 * to its power and, unless it is WhiteGod, to chained board abilities. A board-ability neighbour
 * hands off the same way. Otherwise titanium contact, special neighbours and same-colour clusters
 * of three or more are collected, and all of them are marked to kill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShootImpact
{
    
    /// <summary>
    /// Static, so handlers stay attached across instances.
    /// </summary>
    public static Action<BubbleHolder, List<BubbleHolder>> OnShootCombo = delegate { };

    public static Action OnResetCombo = delegate { };

    /// <summary>
    /// Only four colours have entries, so looking up any other colour throws.
    /// </summary>
    static Dictionary<Colored.Color, PowerType> PowerColor = new Dictionary<Colored.Color, PowerType>(); 

    private BubbleHolder shootBubble;

    private List<BubbleHolder> connectedBubbles;

    private List<BubbleHolder> boardBubbles;

    static ShootImpact()
    {
		PowerColor.Add (Colored.Color.BLUE, PowerType.BLUE_GOD);
		PowerColor.Add (Colored.Color.RED, PowerType.RED_GOD);
		PowerColor.Add (Colored.Color.GREEN, PowerType.GREEN_GOD);
		PowerColor.Add (Colored.Color.YELLOW, PowerType.YELLOW_GOD);
    }

    public ShootImpact(BubbleHolder shootBubble, List<BubbleHolder> boardBubbles)
    {
        this.boardBubbles = boardBubbles;
        this.shootBubble = shootBubble;
        // Get(false) writes dieDelayCount and rootDelay on each neighbour as it collects them.
        this.connectedBubbles = new ConnectFilter(shootBubble).Deep(1).Get(false);
    }

    public DestroyRange KillList()
    {
        List<BubbleHolder> explosionBubbles = new List<BubbleHolder>();

        Bubble impactBubble = shootBubble.TheBubble;

        if (impactBubble.HasPower())
        {
            // The shot becomes the delay root at distance 0 before its power spreads.
            shootBubble.dieDelayCount = 0;
            shootBubble.rootDelay = shootBubble;
            SpecialAbility power = impactBubble.GetPower();
            power.StartPower();
            DestroyRange destroyRange = power.Apply(shootBubble, boardBubbles, 2);
            // WhiteGod's range is returned without chaining board abilities or fixing delays.
            if (!(power is WhiteGod))
            {
                ActivateBoardAbility(destroyRange, boardBubbles);
                FixDelay(destroyRange.Bubbles);

            }
            
            return destroyRange;
        }

		if (impactBubble is Rainbow)
        {
            shootBubble.markedToKill = true;
            explosionBubbles.Add(shootBubble);
        }

        foreach (BubbleHolder connectedBubble in connectedBubbles)
        {
            if (connectedBubble == null)
            {
                continue;
            }

			// Touching titanium marks the shot itself for removal. The loop continues only if some
			// neighbour is a board ability, so that ability can still take over; otherwise the
			// remaining neighbours are ignored.
			if (connectedBubble.TheBubble is Titanium) {
				shootBubble.titaniumIsTouch = true;
				shootBubble.markedToKill = true;
				explosionBubbles.Add (shootBubble);
				if(HasBoardAbility(connectedBubbles)) continue;
				break;
			}

            // The first board-ability neighbour decides the result: its range plus any chained
            // abilities is returned. Bubbles collected earlier are dropped, except the shot when
            // titanium was touched.
            if (connectedBubble.TheBubble is BoardAbility)
            {
                DestroyRange destroyRange = (connectedBubble.TheBubble as BoardAbility).ApplyAbility(connectedBubble, boardBubbles);
                ActivateBoardAbility(destroyRange, boardBubbles);
                FixDelay(destroyRange.Bubbles);

				if (shootBubble.titaniumIsTouch) {
					destroyRange.Bubbles.Add (shootBubble);
				}
                return destroyRange;
            }

			if (impactBubble is Rainbow)
            {
                ConnectFilter connectFilter = new ConnectFilter(connectedBubble);
                // Not read-only, so rainbow matches get delay data stamped.
                List<BubbleHolder> rainbowMatches = connectFilter.MatchByColor().Get();
                explosionBubbles.AddRange(rainbowMatches);
            }
			// For each special neighbour, the shot and the neighbour are both collected, and the
			// neighbour's Apply runs.
			if (connectedBubble.TheBubble is White)
            {
                explosionBubbles.Add(shootBubble);
                (connectedBubble.TheBubble as White).Apply();
                explosionBubbles.Add(connectedBubble);
            }
			else if (connectedBubble.TheBubble is Black)
            {
                explosionBubbles.Add(shootBubble);
                (connectedBubble.TheBubble as Black).Apply();
                explosionBubbles.Add(connectedBubble);
            }
			if (connectedBubble.TheBubble is Death)
			{
				explosionBubbles.Add(shootBubble);
				(connectedBubble.TheBubble as Death).Apply();
				explosionBubbles.Add(connectedBubble);
			}
			if (connectedBubble.TheBubble is Hydra)
            {
				explosionBubbles.Add(shootBubble);
				(connectedBubble.TheBubble as Hydra).Apply();
				explosionBubbles.Add(connectedBubble);
            }
			if (connectedBubble.TheBubble is Gift)
			{
				explosionBubbles.Add(shootBubble);
				(connectedBubble.TheBubble as Gift).Apply();
				explosionBubbles.Add(connectedBubble);
			}
        }

        // Runs once, after the loop. A cluster of three or more fires OnShootCombo, sets
        // ignoreFlask on FlaskFill bubbles and reports the count to PowerManager, e.g. 4 red
        // matches call ApplyGodCombo(RED_GOD, 4); a smaller cluster resets the combo.
        if (shootBubble.IsNormal())
        {
            shootBubble.dieDelayCount = 0;
            shootBubble.rootDelay = shootBubble;
            var connectFilter = new ConnectFilter(shootBubble);
            var matches = connectFilter.MatchByColor().Get();

            if (matches.Count >= 3)
            {
                  foreach(var b in matches) {
                    if(b.TheBubble is FlaskFill) {
                        (b.TheBubble as FlaskFill).ignoreFlask = true;
                    }
                }


                OnShootCombo(shootBubble, matches);
                explosionBubbles.AddRange(matches);
                PowerManager.Instance.ApplyGodCombo(PowerColor[shootBubble.TheBubble.GetColor()], matches.Count);
            }
            else
            {
                OnResetCombo();
            }
        }


        // Marking everything makes BubbleDestroyer kill these bubbles rather than drop them; the
        // range uses the default delays of 0 and 0.5.
        explosionBubbles.ForEach(b => b.markedToKill = true);
        return new DestroyRange(explosionBubbles);
    }

	bool HasBoardAbility (List<BubbleHolder> connectedBubbles) {
		foreach (var b in connectedBubbles) {
			if (b.TheBubble is BoardAbility)
				return true;
		}
		return false;
	}

    /// <summary>
    /// Bubbles powered by SunPower or BlueDwarfGod get fixed dieDelayCount values, overwriting
    /// their distance-based delay.
    /// </summary>
    void FixDelay(List<BubbleHolder> bubbles) {
        foreach(var b in bubbles) {
            if(b.TheBubble.GetPower() is SunPower) {
                b.dieDelayCount = 20;
            }

            if(b.TheBubble.GetPower() is BlueDwarfGod) {
                b.dieDelayCount = 40;
            }
        }
    }

    /// <summary>
    /// Applies each board ability that is marked to kill and whose IsAddedToRange is clear,
    /// re-scans the whole board recursively, and appends the chained hits to range.
    /// </summary>
    private void ActivateBoardAbility(DestroyRange range, List<BubbleHolder> boardBubbles)
    {
        foreach (BubbleHolder boardBubble in boardBubbles)
        {
            if (boardBubble.TheBubble is BoardAbility && 
                boardBubble.markedToKill && 
                !(boardBubble.TheBubble as BoardAbility).IsAddedToRange) { 

                DestroyRange chainRange = (boardBubble.TheBubble as BoardAbility).ApplyAbility(boardBubble, boardBubbles);

                //recursion for find chains of bubbles
                ActivateBoardAbility(range, boardBubbles);
                
                // The range keeps the longest drop delay, e.g. 0.5 with a chained 1.2 becomes 1.2.
                if(chainRange.DropDelay > range.DropDelay) {
                    range.DropDelay = chainRange.DropDelay;
                }

                range.Bubbles.AddRange(chainRange.Bubbles);
            }
        }
    }

}
