/*
 * Removes bubbles in two timed phases, as a component next to Game. Callers queue bubbles through
 * AddRange, which also sets the delays; Update starts the StartDestroy coroutine when work is
 * queued and no run is in progress. A run splits the queue by markedToKill into killList and
 * dropList, kills after killDelay, then after dropDelay drops bubbles no longer linked to a
 * top-row anchor, scoring each removed bubble and counting gems. boardList is the caller's list,
 * set through SetBoardList and edited in place, so it must be set before the first run.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BubbleDestroyer : MonoBehaviour {

    /// <summary>
    /// Invoked at the end of each run; the empty delegate lets it be called without a null check.
    /// </summary>
    public Action OnDestroyComplete = delegate { }; 

    /// <summary>
    /// Set by AddRange and cleared when a run starts. Bubbles queued during a run wait, because
    /// Update returns early until inProgress is cleared.
    /// </summary>
    private bool needUpdate;

    private bool inProgress;

    /// <summary>
    /// Both delays come from the most recent AddRange, so a later range overrides an earlier one
    /// queued before the run starts.
    /// </summary>
    private float killDelay;

    private float dropDelay;

    List<BubbleHolder> killList = new List<BubbleHolder>();

    List<BubbleHolder> dropList = new List<BubbleHolder>();

    List<BubbleHolder> queueToDestroy = new List<BubbleHolder>();

    private List<BubbleHolder> boardList;

    private Game game;

    void Awake() {
        game = GetComponent<Game>();
    }

    void Update()
    {
        if(inProgress) {
            return;
        }

        if (needUpdate && HasItemsInQueue())
        {   
            inProgress = true;
            needUpdate = false;
            StartCoroutine(StartDestroy());
        }
    }

    IEnumerator StartDestroy()
    {
        //We need this little delay because destroy of one bubble can add set more bubbles to destroy to the queue. 
        AddFromQueue();


        // Killed bubbles leave boardList before drops are computed, so they cannot act as anchors.
        yield return new WaitForSeconds(killDelay);
        RemoveBubbles(killList);
        ExecuteKill();


        yield return new WaitForSeconds(dropDelay);
        // Drops are computed after the kill phase so that bubbles cut loose by the kills are
        // found.
        CollectToDrop();
        RemoveBubbles(dropList);

        // Once enough gems are collected, every remaining board bubble is scored and dropped. A
        // copy is passed because RemoveBubbles removes from boardList while walking its argument
        // by index.
        if(game.CollectedGems >= game.RequiredGems) {
            dropList.AddRange(boardList);
            RemoveBubbles(new List<BubbleHolder>(boardList));
        }

        ExecuteDrop();
        // inProgress is cleared before OnDestroyComplete, so bubbles a handler queues are picked
        // up by the next Update.
        inProgress = false;
        OnDestroyComplete();
    }

    public void SetBoardList(List<BubbleHolder> boardList) {
        this.boardList = boardList;
    }

    public bool HasItemsInQueue()
    {
        return queueToDestroy.Count > 0;
    }
    
    /// <summary>
    /// Checks only what is staged for the current run; the queue itself is not checked.
    /// </summary>
    public bool Contains(BubbleHolder bubble) {
       return killList.Contains(bubble) || dropList.Contains(bubble);
    }

    public void AddRange(DestroyRange range)
    {
        foreach (var bubble in range.Bubbles)
        {
            Add(bubble);
        }

        needUpdate = true;
        killDelay = range.KillDelay;
        dropDelay = range.DropDelay;

    }

    private void ExecuteKill()
    {
        foreach (var bubble in killList)
        {
            StartCoroutine(bubble.kill());
        }
        killList.Clear();   
    }

    private void ExecuteDrop()
    {
        foreach (var bubble in dropList)
        {
            StartCoroutine(bubble.drop());
        }
        dropList.Clear();
    }

    private void Add(BubbleHolder bubble)
    {
        if (!queueToDestroy.Contains(bubble))
        {
            AddToList(bubble, queueToDestroy);
        }
    }

    

    private void AddFromQueue()
    {
        for (int i = 0; i < queueToDestroy.Count; i++)
        {
            var bubble = queueToDestroy[i];
            // markedToKill decides the phase: marked bubbles are killed, unmarked ones dropped. A
            // bubble already staged stays in its first list.
            AddToList(bubble, !bubble.markedToKill ? dropList : killList);
        }
        queueToDestroy.Clear();
    }

    private void AddToList(BubbleHolder bubble, List<BubbleHolder> list)
    {
        if (!Contains(bubble))
        {
            list.Add(bubble);
        }
    }

    /// <summary>
    /// For each bubble: count a gem if it is one, award BUBBLE_KILL_POINTS, disconnect it and take
    /// it off boardList.
    /// </summary>
    private void RemoveBubbles(List<BubbleHolder> bubbles)
    {
        for (int i = 0; i < bubbles.Count; i++)
        {
            var bubble = bubbles[i];
			if (bubble.TheBubble is Gem) {

				game.AddGem();
			}
			game.GiveForBubble(Game.BUBBLE_KILL_POINTS);
            bubble.DisconnectBubble(false);
                boardList.Remove(bubble);
        }
    }

    /// <summary>
    /// Flood-fills from each anchoring top-row bubble to find what stays attached; every other
    /// board bubble not already staged goes to dropList. The combo is sized by dropList.Count,
    /// which also counts unmarked bubbles queued directly, e.g. 4 in the list give GiveCombo(4,
    /// true).
    /// </summary>
    private void CollectToDrop() 
    {
        List<BubbleHolder> securedBubbles = new List<BubbleHolder>();
        foreach (var bubble in boardList)
        {
            if (IsTopHolder(bubble))
            {
                securedBubbles.Add(bubble);
                FillSecuredList(securedBubbles, bubble);
            }
        }

        foreach (var bubble in boardList)
        {
            if (Contains(bubble))
            {
                continue;
            }

            if (securedBubbles.Contains(bubble))
            {
                continue;
            }

            dropList.Add(bubble);
        }

        if (dropList.Count > 0)
        {
            game.GiveCombo(dropList.Count, true);
        }
    }

    /// <summary>
    /// A row-0 bubble anchors only if it is a Chameleon or has a colour other than Colored.NONE.
    /// </summary>
    private bool IsTopHolder(BubbleHolder b)
    {
        return b.Position.GetY() == 0
            && (b.TheBubble is Chameleon || b.TheBubble.GetColor() != Colored.NONE);
    }

    /// <summary>
    /// Depth-first over linkedBubbles. Bubbles that are staged or marked to kill are not secured
    /// and pass no support on.
    /// </summary>
    private void FillSecuredList(List<BubbleHolder> securedBubbles, BubbleHolder bubble)
    {

        foreach (var next in bubble.linkedBubbles)
        {
            if(securedBubbles.Contains(next) || Contains(next) || next.markedToKill) {
                continue;
            }

            securedBubbles.Add(next);
            FillSecuredList(securedBubbles, next);
        }
    }


  }
