/*
 * Represents one item that lives either in the world or, hidden and parented, inside an Inventory.
 * PutInInventory and Drop move it between those states and set or clear the inventory reference
 * that Use and Drop rely on. Use applies an effect by type, calling GameManager to heal or craft,
 * and consumes one from stackCount; when that reaches 0 it removes and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class InventoryItem : MonoBehaviour {
	public string name;
	public InventoryItemType type;
	public Sprite guiImage;
	[Multiline]public string description;
	public string action;
	/// <summary>
	/// Per-prefab spawn limit read by InventoryItemManager. Inventory.Stash also treats a count
	/// above 1 as stackable.
	/// </summary>
	public int count;

	public int stackCount = 1;

	/// <summary>
	/// Subclasses can override this to build the text; ShowItem displays this property rather than
	/// the field.
	/// </summary>
	public virtual string Description{
		get{
			return description;
		}
	}

	private float dropX, dropZ;

	protected Inventory inventory;
	private GameManager gameManager;

	/// <summary>
	/// Only four types have names; every other type returns the placeholder text.
	/// </summary>
	public static string GetNameByType(InventoryItemType type){
		switch(type){
		case InventoryItemType.food:
			return "Food";
		case InventoryItemType.radio:
			return "Radio";
		case InventoryItemType.wine:
			return "Wine";
		case InventoryItemType.toiletPaper:
			return "Toiletpaper";
		default:
			return "not implemented";
			}
	}

	protected virtual void Awake(){
		gameManager = GameObject.Find ("_GameManager").GetComponent<GameManager> ();
	}

    //Code added to solve horizontal "sliding" issue when dropping items
    void LateUpdate()
    {
        // When an Animator is present, x and z are pinned to the drop point every frame so
        // animation can't move the item sideways. dropX and dropZ stay 0 until the first Drop.
        if (gameObject.GetComponent<Animator>() != null)
        {
            transform.position = new Vector3(dropX, transform.position.y, dropZ);
        }
    }

	public void Drop(){
		// Requires inventory to have been set by PutInInventory. Places the item within 0.05 units
		// of its owner on x and z, at height 0.2.
		gameObject.transform.position = new Vector3 (inventory.transform.position.x+Random.value*0.1f-0.05f,0.2f,inventory.transform.position.z+Random.value*0.1f-0.05f);
		gameObject.SetActive (true);
		gameObject.transform.parent = null;
        //These lines added as detailed in LateUpdate() above
        dropX = transform.position.x;
        dropZ = transform.position.z;
		inventory = null;
	}

	public void Stack() {
		stackCount++;
	}

	public void PutInInventory(Inventory inv) {
		gameObject.SetActive (false);
		gameObject.transform.parent = inv.transform;
		inventory = inv;
	}

	public void Use(){
        // Heal
		if (type == InventoryItemType.food) {
			SoundManager.instance.PlaySound("eat");
			// Food always heals 5, whereas radio and chemical consume a charge only when
			// CraftArrow returns true.
			gameManager.HealPlayer (5);
			stackCount --;
			if(stackCount == 0) {
				// Removing before destroying lets the Inventory clamp its index to the shorter
				// list.
				inventory.Remove(this);
				Destroy(gameObject);
			}
        // Craft Noise Arrows
		} else if (type == InventoryItemType.radio) {
			if (gameManager.CraftArrow(ArrowType.noise)) {
				SoundManager.instance.PlaySound("craft");
				stackCount --;
				if(stackCount == 0) {
					inventory.Remove(this);
					Destroy(gameObject);
				}
				gameManager.PrintMessage("Arrow crafted");
			} else {
				gameManager.PrintMessage("Can't craft arrow!");
			}
        // Craft Explosive Arrows
        } else if (type == InventoryItemType.chemical) {
            if (gameManager.CraftArrow(ArrowType.explosive)) {
                SoundManager.instance.PlaySound("craft");
                stackCount--;
                if (stackCount == 0)
                {
                    inventory.Remove(this);
                    Destroy(gameObject);
                }
                gameManager.PrintMessage("Arrow crafted");
            }
            else
            {
                gameManager.PrintMessage("Can't craft arrow!");
            }
        } else {
		}
	}
}
