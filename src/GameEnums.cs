/// <summary>
/// Named states for arrows, crossbow and player, plus arrow and inventory item kinds; zombie and
/// shopping-list code reads PlayerState and InventoryItemType.
/// </summary>
public enum ArrowState {isInQuiver, isOnBow, isFlying, isCollectible, isBroken}

public enum ArrowType {normal, explosive, noise}

public enum CrossbowState {isEmpty, isLoaded}

public enum InventoryItemType {picture, note, food, keycode, carKeys, radio, chemical, wine, toiletPaper, shoppingList, random}

public enum PlayerState {isIdle, isMoving, isStopping, isUsing, isAiming, isGettingHit, isDead, isStandingUp}
