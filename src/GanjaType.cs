/// <summary>
/// The strains, in the order the seeds are cycled and the best weed is ranked.
/// </summary>
public enum GanjaType
{
	OGKush,
	PurpleHaze,
	SourDiesel,
	WhiteWidow,
}
