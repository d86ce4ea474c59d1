/// <summary>
/// Lists reward kinds with implicit values 0 to 7: five ITEM_ entries, one RES_ entry and two VIP_
/// entries.
/// </summary>
public enum RewardType{
	ITEM_SIZE_UP,
	ITEM_NO_GUTTER,
	ITEM_BONUS_PIN,
	ITEM_TWIN_BALL,
	ITEM_GHOST_BALL,
	RES_DIAMOND,
	VIP_SALE,
	VIP_BONUS
}
