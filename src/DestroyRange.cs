/*
 * Carries the bubbles to remove, together with the kill and drop delays in seconds that
 * BubbleDestroyer waits before each phase.
 */
using System.Collections.Generic;

public class DestroyRange {

    public DestroyRange(List<BubbleHolder> bubbles, float killDelay = 0, float dropDelay = 0.5f)
    {
        Bubbles = bubbles;
        KillDelay = killDelay;
        DropDelay = dropDelay;
    }

    public float KillDelay { get; set; }

    public float DropDelay { get; set; }

    public List<BubbleHolder> Bubbles { get; set; }

	public static DestroyRange Empty() {
		return new DestroyRange (new List<BubbleHolder>(), 0f, 0.5f);
	}
}
