/*
 * Base board component whose virtual methods return false, null or 0 or do nothing, so callers get
 * those defaults unless a subclass overrides them.
 */
using System.Collections.Generic;
using UnityEngine;

public class IBubbleBoard : MonoBehaviour {

	public virtual bool isDoneLoading(){
		return false;
	}

	public virtual MapData getMapData(){
		return null;
	}

	public virtual List<BubbleHolder> getBubbleList(){
		return null;
	}

	public virtual void InitBubbleBoard(){
		
	}

	public virtual void increaseBubbleType(){
		
	}

	public virtual void AddFlyingBubble(BubbleHolder b){
		
	}

	public virtual int GetRandomColor(Colored.Color lastBubbleColor){
		return 0;
	}
}
