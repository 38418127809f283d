using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An inventory item whose description is a random shopping list. Awake shuffles possibleItems,
/// takes the first three entries and rolls each wanted amount between 1 and the entry's configured
/// maximum, all before the base Awake runs. Description shows each chosen item's name, then the
/// inventory's current count against the wanted amount.
/// </summary>
public class ShoppingList : InventoryItem {
	
	[System.Serializable]
	public struct ShoppingEntry {
		public InventoryItemType item;
		public int maxAmount;
	
		public ShoppingEntry(InventoryItemType item, int maxAmount) {
			this.item = item;
			this.maxAmount = maxAmount;
		}
	}

	public List<ShoppingEntry> possibleItems;
	List<ShoppingEntry> itemsToGet;

	public override string Description {
		get {
			string description = "Stuff to get:\n";
			foreach (ShoppingEntry se in itemsToGet) {
				description += InventoryItem.GetNameByType(se.item);
				description += "   " + inventory.AmountOf(se.item) + " / " + se.maxAmount;
				description += "\n";
			}
			return description;
		}
	}
	
	protected override void Awake () {
		itemsToGet = new List<ShoppingEntry>();
		Populate(3);
		base.Awake();
	}
	
	void Populate (int maxItems) {

		// Shuffle entries
		int n = possibleItems.Count;
		// Fisher–Yates shuffle: each slot n swaps with a random slot from 0 to n inclusive.
		while (n > 0) {
			n--;
			int k = Random.Range(0,n + 1);
			ShoppingEntry swap = possibleItems[k];
			possibleItems[k] = possibleItems[n];
			possibleItems[n] = swap;
		}
		
		// Randomly generate a shopping list
		for (int i = 0; i < maxItems; i++) {
			ShoppingEntry entry = possibleItems[i];
			// The integer Random.Range excludes its upper bound, so a maximum of 4 yields 1 to 4.
			// The roll is also written back into possibleItems.
			entry.maxAmount = Random.Range(1, possibleItems[i].maxAmount + 1);
			possibleItems[i] = entry;
			itemsToGet.Add(possibleItems[i]);
		}
	}

}
