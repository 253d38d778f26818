/// <summary>
/// A plant's stages in the order it passes them; callers compare ranges of this order.
/// </summary>
public enum GrowthStage
{
	None,
	Sprout,
	Seedling,
	Mature,
	Dying,
	Dead,
}
