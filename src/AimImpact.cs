/*
 * Previews which bubbles a shot would remove, for aiming feedback. The constructor reads the shot
 * bubble's direct neighbours in read-only mode, so ConnectFilter writes no delay fields.
 * KillListEmulation then picks a path: a powered shot defers to its power's emulation, a
 * neighbouring board ability defers to that ability's emulation plus any chained abilities, and
 * otherwise special neighbours and colour clusters of three or more are gathered.
 * EmulateBoardAbility follows chains of board abilities, and both callers clear the
 * IsAddedToEmulation tags it collected so the next preview starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class AimImpact {


    private BubbleHolder shootBubble;

    /// <summary>
    /// Direct neighbours only (depth 1), gathered once in the constructor, so the preview reflects
    /// the board as it was at construction.
    /// </summary>
    private List<BubbleHolder> connectedBubbles;

    private List<BubbleHolder> boardBubbles;

    public AimImpact(BubbleHolder shootBubble, List<BubbleHolder> boardBubbles)
    {
        this.boardBubbles = boardBubbles;
        this.shootBubble = shootBubble;
        // Get(true) skips ConnectFilter's dieDelayCount and rootDelay writes, so building a
        // preview leaves bubble delays untouched.
        this.connectedBubbles = new ConnectFilter(shootBubble).Deep(1).Get(true);
    }

    /// <summary>
    /// The first board-ability neighbour met ends the walk, and its emulation list is returned
    /// alone; anything gathered from earlier neighbours is discarded.
    /// </summary>
    public List<BubbleHolder> KillListEmulation()
    {
        List<BubbleHolder> explosionBubbles = new List<BubbleHolder>();

        Bubble impactBubble = shootBubble.TheBubble;

        if (impactBubble.HasPower())
        {
            SpecialAbility power = impactBubble.GetPower();

            //checking chain power
            List<BubbleHolder> chainedPowerBubbles = power.ApplyEmulation(shootBubble, boardBubbles);
            // Board abilities reached by the power are walked for their side effects; the list
            // returned is the power's own list, so chained hits are added to it by
            // EmulateBoardAbility. The visited abilities' emulated tags are freed for the next preview.
            foreach (BubbleHolder emulatedBubble in EmulateBoardAbility(chainedPowerBubbles, boardBubbles, new List<BubbleHolder>()))
            {
                (emulatedBubble.TheBubble as BoardAbility).IsAddedToEmulation = false;
            }
            return chainedPowerBubbles;
        }

		// A rainbow shot is itself part of the preview.
		if (impactBubble is Rainbow)
        {
            explosionBubbles.Add(shootBubble);
        }

		foreach (BubbleHolder connectedBubble in connectedBubbles)
        {
            if (connectedBubble == null)
            {
                continue;
            }

            if (connectedBubble.TheBubble is BoardAbility)
            {
                List<BubbleHolder> BoardAbilityEmulateBubbles = (connectedBubble.TheBubble as BoardAbility).ApplyAbilityEmulation(connectedBubble, boardBubbles);

                //board ability spawned
                List<BubbleHolder> powerBubbles = new List<BubbleHolder>();
                // Walks the board for other abilities already marked to kill, appending their hits
                // to BoardAbilityEmulateBubbles and collecting the abilities themselves in
                // powerBubbles.
                powerBubbles = EmulateBoardAbility(BoardAbilityEmulateBubbles, boardBubbles, powerBubbles);

                // The triggering neighbour is added so its tag is cleared along with the chained
                // ones.
                powerBubbles.Add(connectedBubble);

                //free emulated tag
                foreach (BubbleHolder emulatedBubble in powerBubbles)
                {
                    (emulatedBubble.TheBubble as BoardAbility).IsAddedToEmulation = false;
                }

                return BoardAbilityEmulateBubbles;
            }

			// For a rainbow shot, each neighbour's same-colour cluster is added; MatchByColor
			// compares against that neighbour, not against the rainbow.
			if (impactBubble is Rainbow)
            {
                ConnectFilter connectFilter = new ConnectFilter(connectedBubble);
                List<BubbleHolder> rainbowMatches = connectFilter.MatchByColor().Get(true);
                explosionBubbles.AddRange(rainbowMatches);
            }

			if (connectedBubble.TheBubble is White)
            {
                explosionBubbles.Add(connectedBubble);
            }
			else if (connectedBubble.TheBubble is Black)
            {
                explosionBubbles.Add(connectedBubble);
            }
			else if (connectedBubble.TheBubble is Hydra)
            {
                explosionBubbles.Add(connectedBubble);
            }

            // Cluster matching sits inside the neighbour loop, so it runs once per non-null
            // neighbour and not at all when there are none. A cluster of 2 adds nothing; 3 or more
            // are added.
            if (shootBubble.IsNormal())
            {
                var connectFilter = new ConnectFilter(shootBubble);
                var matches = connectFilter.MatchByColor().Get(true);

                if (matches.Count >= 3)
                {
                    explosionBubbles.AddRange(matches);
                }
            }
        }

        return explosionBubbles;
    }

    /// <summary>
    /// Scans every board bubble for visible BoardAbility bubbles that are marked to kill and not
    /// yet tagged. Each one found goes into powerList, its emulated hits are appended to range, and
    /// the whole board is re-scanned recursively to pick up abilities newly reached. Off-screen
    /// abilities are ignored. The returned list is the powerList passed in.
    /// </summary>
    private List<BubbleHolder> EmulateBoardAbility(List<BubbleHolder> range, List<BubbleHolder> boardBubbles, List<BubbleHolder> powerList)
    {
        foreach (BubbleHolder boardBubble in boardBubbles)
        {
            if (boardBubble.GetComponent<Renderer>().isVisible &&
                boardBubble.TheBubble is BoardAbility &&
                boardBubble.markedToKill &&
                !(boardBubble.TheBubble as BoardAbility).IsAddedToEmulation)
            {

                powerList.Add(boardBubble);

                List<BubbleHolder> impactBubbles = (boardBubble.TheBubble as BoardAbility).ApplyAbilityEmulation(boardBubble, boardBubbles);

                //recursion for find chains of bubbles
                EmulateBoardAbility(range, boardBubbles, powerList);

                // Hits are appended after the recursive call, so hits from deeper links in the
                // chain land in range first.
                range.AddRange(impactBubbles);
            }
        }

        return powerList;
    }

}
