/*
 * Checks the rules and failure paths the jobs depend on: angle clamping, quiver limits, empty
 * quivers, explosion radius, inventory stacking and cursor range. Each test sets up through
 * Game.Run and then calls components directly or sends more commands.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RuleTests {

	/// <summary>
	/// Angles are in 0 to 360 form, and the arc -60 to 60 wraps past 0. So 350 lies inside and
	/// stays, 100 is nearer 60, and 200 is nearer 300, which is -60.
	/// </summary>
	[Theory]
	[InlineData(350, -60, 60, 350)]
	[InlineData(100, -60, 60, 60)]
	[InlineData(200, -60, 60, 300)]
	public void ClampAngleKeepsTheArcAcrossTheSeam (float angle, float min, float max, float clamped) {
		Assert.Equal(clamped, PlayerController.ClampAngle(angle, min, max), 3);
	}

	[Fact]
	public void CraftingStopsAtTheQuiversMaximumAndKeepsTheItem () {
		Game.Run("load SL01-Backyard\nwait 0.04\n" + Game.PickUp("Radio"));
		PlayerController player = Game.Get<PlayerController>("Victoria");
		// The quiver starts with one noise arrow, so two crafts fill it and a third fails.
		Assert.True(player.CraftArrow(ArrowType.noise) && player.CraftArrow(ArrowType.noise));
		Assert.False(player.CraftArrow(ArrowType.noise));
		InventoryItem radio = player.inventory.items.Single(i => i.type == InventoryItemType.radio);
		// Using the radio with a full quiver shows the message and keeps the radio, with its stack
		// still at 1.
		radio.Use();
		Assert.Equal("Can't craft arrow!", Game.Get<Text>("MessageText").text);
		Assert.Equal(1, radio.stackCount);
		Assert.Contains(radio, player.inventory.items);
	}

	[Fact]
	public void AnEmptyQuiverLoadsNothingAndOnlyAFlyingArrowReactsToAHit () {
		// Shooting the only explosive arrow leaves none, so aiming and holding fire loads nothing
		// and creates no second explosive arrow.
		Game.Run("load SL01-Backyard\nwait 0.04\n" + Game.Shoot("Arrow2") + "hold Fire2 1\nwait 0.04\nhold Fire1 1\nwait 0.04");
		CrossbowController crossbow = Game.Get<PlayerController>("Victoria").crossbow;
		Assert.Equal(CrossbowState.isEmpty, crossbow.crossbowState);
		Assert.Single(Host.Objects, g => g.name == "ExplosiveArrow(Clone)");
		// Stashing the shot arrow puts it back, restoring 5, 1, 1.
		crossbow.Stash(GameObject.Find("ExplosiveArrow(Clone)"));
		Assert.Equal(new[] { 5, 1, 1 }, crossbow.arrowCount);
		// A hit while the arrow sits on the bow leaves its state unchanged.
		Game.Run("press Arrow1\nwait 0.04\nhit Crossbow/Arrow(Clone) Floor");
		Assert.Equal(ArrowState.isOnBow, Game.Get<ArrowController>("Crossbow/Arrow(Clone)").arrowState);
		// Releases both buttons so that no input stays held after the test.
		Game.Run("hold Fire1 0\nhold Fire2 0\nwait 0.04");
	}

	[Fact]
	public void AnExplosionSparesWhatIsOutsideItsRadius () {
		// The zombie is 3.2 from the blast at (3, 0, 3) and survives, and Victoria's health is
		// untouched. The arrow is removed all the same.
		Game.Run("load SL01-Backyard\nwait 0.04\n" + Game.Shoot("Arrow2") + "move ExplosiveArrow(Clone) 3 0 3\nmove Zombie(Clone) 6.2 0 3\nhit ExplosiveArrow(Clone) Floor\nwait 0.04");
		Assert.Equal(100, Game.Get<PlayerController>("Victoria").health);
		Assert.False(Game.FirstZombie().isDead);
		Assert.Null(GameObject.Find("ExplosiveArrow(Clone)"));
	}

	[Fact]
	public void InventoryStacksOnlyStackableItemsAndKeepsItsCursorInRange () {
		Game.Run("load SL01-Backyard\nwait 0.04");
		InventoryItemManager manager = Game.Get<InventoryItemManager>("_GameManager");
		Inventory inventory = Game.Get<PlayerController>("Victoria").inventory;
		GameObject keycode = manager.GetPrefab(InventoryItemType.keycode);
		// Food stacks with the Food the level starts with while keycodes do not, so three entries
		// hold two of each.
		foreach (GameObject prefab in new[] { manager.GetPrefab(InventoryItemType.food), keycode, keycode })
			inventory.Stash(((GameObject)Object.Instantiate(prefab)).GetComponent<InventoryItem>(), false);
		Assert.Equal(3, inventory.items.Count);
		Assert.Equal(2, inventory.AmountOf(InventoryItemType.food));
		Assert.Equal(2, inventory.AmountOf(InventoryItemType.keycode));
		// From the first entry, previous wraps to the last one. Removing it leaves the other
		// keycode as the current item.
		InventoryItem last = inventory.GetPrevItem();
		inventory.Remove(last);
		Assert.Equal(InventoryItemType.keycode, inventory.GetCurrentItem().type);
		Assert.NotSame(last, inventory.GetCurrentItem());
		inventory.Remove(inventory.items[0]);
		inventory.Remove(inventory.items[0]);
		// Once the inventory is empty, next returns null, and the screen shows the empty text and
		// disables the action button.
		Assert.Null(inventory.GetNextItem());
		GameManager game = Game.Get<GameManager>("_GameManager");
		game.ShowCurrentItem();
		Assert.Equal("Your inventory is empty.", game.guiInventoryDescription.text);
		Assert.False(game.guiInventoryActionButton.enabled);
	}
}
