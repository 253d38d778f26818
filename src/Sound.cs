/// <summary>
/// Each sound's clip is named after it.
/// </summary>
public enum Sound
{
	CashRegister,
	Chomp,
	Congrats,
	Cutting,
	Dang,
	Fail,
	GameOver,
	Growing,
	Hey,
	Hiss,
	LevelComplete,
	Menu,
	Money,
	OmNom,
	Psst,
	Shoo,
	Sigh,
	Siren,
	Whistle,
}
