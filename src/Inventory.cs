/*
 * Holds the player's carried items as a list with a cursor index, curItem. The Next, Prev and
 * Current getters move or read that index, Remove clamps it back into range, and each getter
 * returns null when the list is empty. Stash either merges a new item into a matching stackable
 * one or adds it and hides it under this object, printing a message through GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class Inventory : MonoBehaviour {
	
	public List<InventoryItem> items;
	private int curItem = 0;
	private GameManager gameManager;

	private void Awake(){
		gameManager = GameObject.Find ("_GameManager").GetComponent<GameManager> ();
	}

	public void DropAll(){
		foreach(InventoryItem item in items){
			item.Drop();
		}
		items.Clear ();
	}

	public void Remove(InventoryItem item){
		items.Remove (item);
		// Example: with three items and curItem 2, removing one leaves two items and curItem
		// becomes 1; emptying the list resets it to 0.
		if (curItem >= items.Count) {
			curItem = Mathf.Max (items.Count - 1, 0);
		}
	}

	public void Stash(InventoryItem item, bool message = true) {
		foreach(InventoryItem i in items){
			// Merges into the first held item of the same type whose count is above 1. The new
			// object is destroyed and only that item's stackCount grows.
			if(i.type == item.type && i.count > 1){
				i.Stack();
				if(message) gameManager.PrintMessage("Stashed item " + item.name);
				Destroy(item.gameObject);
				return;
			}
		}
		items.Add (item);
		item.PutInInventory(this);
		if(message) gameManager.PrintMessage("Stashed item " + item.name);
	}	

	public bool Contains(InventoryItemType type){
		foreach(InventoryItem i in items){
			if(i.type == type){
				return true;
			}
		}
		return false;
	}

	public int AmountOf(InventoryItemType type){
		int count = 0;
		foreach(InventoryItem i in items){
			if(i.type == type){
				count += i.stackCount;
			}
		}
		return count;
	}

	public InventoryItem GetNextItem(){
		if(items.Count==0) return null;
		// Wraps around: with 3 items, index 2 goes to 0.
		curItem = (curItem + 1) % items.Count;
		return items [curItem];
	}

	public InventoryItem GetCurrentItem(){
		if(items.Count==0) return null;
		return items [curItem];
	}

	public InventoryItem GetPrevItem(){
		if(items.Count==0) return null;
		// Wraps from 0 to the last index.
		curItem--;
		if (curItem < 0)
			curItem = items.Count - 1;
		return items [curItem];
	}
}
