/*
 * Keeps navigation history in a linked list whose last node is the current scene or dialog. Add
 * pushes and calls Go. Pop calls Back on the top; when a scene is left, it drops dialogs above the
 * previous scene and re-enters it. Popping the only entry quits the application.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class NavigationStack{
	private LinkedList<Naviable> stack;
	private string entryPoint;

	public NavigationStack(Naviable loadAfterSplash){
		stack = new LinkedList<Naviable>();
		Add(loadAfterSplash);
	}

	public void Add(Naviable next, bool popPrev = false){
		// stack.Last is used without a null check, so popPrev needs a non-empty stack; the top is
		// removed only if its Back returns true.
		if(popPrev && stack.Last.Value.Back()){
			stack.RemoveLast();
		}

		// Dialogs are compared by ToString, so a dialog equal to the current top replaces it
		// instead of stacking twice.
		if(stack.Last != null && next is NaviDialog && stack.Last.Value.ToString().Equals(next.ToString())) {
			stack.RemoveLast();
			Debug.Log("Try to add the same");
		}

		stack.AddLast(next);
		next.Go();
	}

	public void Pop(Naviable prev){
		if(stack.Contains(prev) == false){
			if(prev is NaviScene)
				prev.Go();
			return;
		}
		Naviable current = stack.Last.Value;
		while(current != prev){
			stack.RemoveLast();
			current = stack.Last.Value;
		}
		current.Go();
	}

	public void Remove(Naviable place){
		if(stack.Contains(place) == false)
			return;
		place.Back();
		stack.Remove(place);
	}


	public void RemoveSilently(Naviable place){
		if(stack.Contains(place) == false)
			return;
		stack.Remove(place);
	}

	public void Pop(){
		if(stack.Count == 0)
			return;
		LinkedListNode<Naviable> current = stack.Last;

		bool res = current.Value.Back();
		if(res == false){
			return;
		}
		stack.RemoveLast();
		if( stack.Count == 0){
			Application.Quit();
			return;
		}
		if(current.Value is NaviScene){
			current = stack.Last;		
			while(!(current.Value is NaviScene)){
				stack.RemoveLast();
				current = stack.Last;
			}
			current.Value.Go();
		}
	}
	public void ClearStack(){
		List<Naviable> dialogs = new List<Naviable>();
		
		foreach(Naviable current in stack) {
			if(current is NaviDialog){
				dialogs.Add(current);
			}
		}

		foreach(Naviable dialog in dialogs) {
			stack.Remove(dialog);
		}
		dialogs = null;
	}

	public Naviable Last(){
		return stack.Last != null ? stack.Last.Value : null;
	}
}
