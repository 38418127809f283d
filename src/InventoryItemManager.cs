/*
 * Chooses which item prefab to spawn and counts how many times each prefab has been handed out, so
 * no prefab passes the count set on its InventoryItem. Awake builds a cumulative probability table
 * from the rounded difficulty in PlayerPrefs, using 3 if it is unset. For a specific type,
 * GetPrefab picks uniformly among that type's prefabs still under their limit. For the random type
 * it draws a number, walks the table to a concrete type and calls itself with that type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InventoryItemManager : MonoBehaviour {

	public GameObject[] allItems;
	/// <summary>
	/// Times each prefab has been returned; a prefab with no entry has never been chosen.
	/// </summary>
	public Dictionary<GameObject, int> spawnCount;
	/// <summary>
	/// The values are cumulative upper bounds checked in order, not separate weights.
	/// </summary>
	public Dictionary<InventoryItemType, float> distribution;
	
	private void Awake(){
		spawnCount = new Dictionary<GameObject, int>();
		distribution = new Dictionary<InventoryItemType, float> ();
        // Difficulties 1 to 3 share one table and 4 to 5 another. At 4 to 5, keycode, car keys and
        // picture get smaller slices, and note gets 0.25 of the range instead of 0.05.
        int diff = Mathf.RoundToInt(PlayerPrefs.GetFloat("difficulty", 3));
        switch (diff)
        {
            case 1:
            case 2:
            case 3:
                distribution.Add(InventoryItemType.keycode, 0.15f);
                distribution.Add(InventoryItemType.carKeys, 0.3f);
                distribution.Add(InventoryItemType.picture, 0.5f);
                distribution.Add(InventoryItemType.food, 0.65f);
                distribution.Add(InventoryItemType.radio, 0.8f);
                distribution.Add(InventoryItemType.chemical, 0.95f);
                distribution.Add(InventoryItemType.note, 1.0f);
                break;
            case 4:
            case 5:
                distribution.Add(InventoryItemType.keycode, 0.1f);
                distribution.Add(InventoryItemType.carKeys, 0.15f);
                distribution.Add(InventoryItemType.picture, 0.3f);
                distribution.Add(InventoryItemType.food, 0.5f);
                distribution.Add(InventoryItemType.radio, 0.65f);
                distribution.Add(InventoryItemType.chemical, 0.75f);
                distribution.Add(InventoryItemType.note, 1.0f);
                break;
        }
    }

    public GameObject GetPrefab (InventoryItemType type) {
        if (type == InventoryItemType.random) {
            // Example: at difficulty 3, r = 0.4 fails the 0.15 and 0.3 checks and passes 0.5,
            // giving picture. At difficulty 5 the same r lands in food, which spans 0.3 to 0.5.
            // Any r at or above the chemical bound gives note.
            float r = UnityEngine.Random.value;
            if (r < distribution[InventoryItemType.keycode])
            {
                return GetPrefab(InventoryItemType.keycode);
            }
            else if (r < distribution[InventoryItemType.carKeys])
            {
                return GetPrefab(InventoryItemType.carKeys);
            }
            else if (r < distribution[InventoryItemType.picture])
            {
                return GetPrefab(InventoryItemType.picture);
            }
            else if (r < distribution[InventoryItemType.food])
            {
                return GetPrefab(InventoryItemType.food);
            }
            else if (r < distribution[InventoryItemType.radio])
            {
                return GetPrefab(InventoryItemType.radio);
            }
            else if (r < distribution[InventoryItemType.chemical])
            {
                return GetPrefab(InventoryItemType.chemical);
            }
            else {
                return GetPrefab(InventoryItemType.note);
            }
		} else {
			List<GameObject> matches = new List<GameObject>();
			foreach(GameObject prefab in allItems){
				if(prefab.GetComponent<InventoryItem>().type == type){
					if(IsLeft(prefab)){
						matches.Add(prefab);
					}
				}
			}
			if(matches.Count>0){
				// Random.Range with int arguments excludes the upper bound, so every index is
				// valid.
				GameObject g = matches[UnityEngine.Random.Range(0, matches.Count)];
				int amount;
				// Records this hand-out so IsLeft can stop the prefab once it reaches its limit.
				if(spawnCount.TryGetValue(g, out amount)){
					spawnCount[g] = amount+1;
				}else{
					spawnCount.Add(g, 1);
				}
				return g;
			}else{
				// When every prefab of a type is used up, it falls back to a weighted random type,
				// as long as a prefab of a type that the random pick can choose is left; else none.
				foreach(GameObject prefab in allItems){
					if(distribution.ContainsKey(prefab.GetComponent<InventoryItem>().type) && IsLeft(prefab)){
						return GetPrefab(InventoryItemType.random);
					}
				}
				return null;
			}
		}
	}

	bool IsLeft (GameObject prefab) {
		// A prefab is left if it has never been chosen or has been chosen fewer times than its
		// count. A count of 0 or less allows only the first pick.
		return !spawnCount.ContainsKey(prefab) || spawnCount[prefab]<prefab.GetComponent<InventoryItem>().count;
	}
}
