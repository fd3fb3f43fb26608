/*
 * Collects bubbles reachable from a start bubble through linkedBubbles, in builder style. Deep
 * limits the number of link steps, MatchByColor keeps only neighbours equal to the bubble they
 * were reached from, and Get runs the search. Unless Get is read-only, each reached bubble is also
 * stamped with a rootDelay and a Manhattan distance in dieDelayCount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConnectFilter
{

	private bool matchByColor;

	private List<BubbleHolder> container;
	
	private BubbleHolder shootBubble;
	/// <summary>
	/// The default -1 never reaches 0 as it is decremented, so depth is unlimited; Deep(1) stops
	/// after direct neighbours.
	/// </summary>
	private int deep = -1;

	public ConnectFilter(BubbleHolder shootBubble)
	{
		container = new List<BubbleHolder>();

		this.shootBubble = shootBubble;
	}

	public ConnectFilter Deep(int deep) {
		this.deep = deep;
        return this;
	}

	public ConnectFilter MatchByColor()
    {
        matchByColor = true;
        return this;
    }

    /// <summary>
    /// The search fills the same container on every call, so a second Get on one filter adds
    /// nothing already found.
    /// </summary>
    public List<BubbleHolder> Get(bool readOnly = false)
    {
		AddConnectedBubbles(shootBubble, deep, readOnly);
        return container;
    }

	
    private void AddConnectedBubbles(BubbleHolder bubble, int deep, bool readOnly = false)
    {
		if(deep == 0) {
            return;
        }

        foreach (var connectedBubble in bubble.linkedBubbles)
		{
			// The shared container stops revisits, so cycles among links end here.
			if (container.Contains(connectedBubble))
			{
				continue;
			}

            if (connectedBubble == null || !ShouldImpact(bubble.TheBubble, connectedBubble.TheBubble))
            {
                continue;
            }

			// A closed cage or chain is neither collected nor searched through.
			if (connectedBubble.TheBubble is Caged && (connectedBubble.TheBubble as Caged).state == CageState.CLOSED)
			{
				continue;
			}

			if (connectedBubble.TheBubble is Chain && (connectedBubble.TheBubble as Chain).state == CageState.CLOSED)
			{
				continue;
			}

            if (!readOnly)
            {
                // A bubble reached from a rooted bubble takes that root and the Manhattan distance
                // to it, e.g. root (2,0) and bubble (4,1) give 2+1 = 3. A bubble reached from one
                // without a root becomes its own root at 0.
                if (bubble.rootDelay != null)
                {
                    var distX = bubble.rootDelay.Position.GetX() - connectedBubble.Position.GetX();
                    var distY = bubble.rootDelay.Position.GetY() - connectedBubble.Position.GetY();

                    connectedBubble.dieDelayCount = Mathf.Abs(distY) + Mathf.Abs(distX);
                    connectedBubble.rootDelay = bubble.rootDelay;
                }
                else
                {
                    connectedBubble.dieDelayCount = 0;
                    connectedBubble.rootDelay = connectedBubble;
                }
            }

            container.Add(connectedBubble);
            AddConnectedBubbles(connectedBubble, deep -1, readOnly);
		}
    }

    /// <summary>
    /// With colour matching on, each step compares against the bubble it came from, using
    /// Bubble.Equals.
    /// </summary>
    private bool ShouldImpact(Bubble first, Bubble second) {
        return !matchByColor || first.Equals(second);
    }
}
