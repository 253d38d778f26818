/*
 * Gathers the game's shared names, positions and help text in one static class, so other code
 * reads the same action map names, settings keys, messages and layout values. The nested classes
 * only group related values, and nothing here runs beyond field initialization.
 */
using UnityEngine;

public static class Constants
{
	/// <summary>
	/// These two names must match the map names in the input actions asset, because they are used
	/// for FindActionMap and also as the dictionary keys that an ActionMap enum value is looked up
	/// by through ToString.
	/// </summary>
	public static string PlayerActionMap = "Player";
	public static string UIActionMap = "UI";
	public static string MessageShown = "message-shown";

	public static readonly Vector3 FarmerStartPosition = new Vector3(0, -.4f, 0);
	/// <summary>
	/// Three row heights; the column arrays hold two outer and three inner X positions.
	/// </summary>
	public static readonly float[] RowYs = { -0.02f, -0.5f, -1.022f };
	public static readonly float[] ColumnOuterXs = { -.5f, .5f };
	public static readonly float[] ColumnInnerXs = { -1, 0, 1 };

	public static class Help
	{
		/// <summary>
		/// The messages use rich-text color tags such as &lt;color=green&gt; to show strain names
		/// in color.
		/// </summary>
		public static string Intro = "Ganja Farmer, you always got bills piled up. Money in, money out, sunup to sundown...";
		public static string Movement = "Tap WASD or arrow keys, or use your controller's left stick to move.";
		public static string Seeds = "Today you only got seeds for <color=green>OG Kush</color> and <color=purple>Purple Haze</color>. But more will come if you keep up with the debts...";
		public static string ChangingSeeds = "Tap Q and E or mash your controller's shoulders to change ganja seeds.";
		public static string Planting = "Tap Space or mash A or Cross on your controller to plant seeds in mounds.";
		public static string Harvesting = "When ganja is full-grown, tap or mash again to harvest! Make enough to pay off your debt before sundown!";
		public static string SourDiesel = "New seed has arrived! Now you can plant <color=orange>Sour Diesel</color>, which grows faster but sells for more.";
		public static string WhiteWidow = "New seed has arrived! Now you can plant <color=grey>White Widow</color>, which grows even faster but sells for even more.";
		public static string MalePlantsPrompt = "Whoa, Nelly, that's a male plant! Cut it down fast before it pollenates any nearby females.";
		public static string RushOrderPrompt = "There's a rush order! Deliver the requested ganja in time and get a big bonus!";
		public static string CopsPrompt = "Geez, a cop is in your ganja! Bribe them quickly before they bust your whole operation!";
		public static string DeerPrompt = "Dang it, a deer is in your ganja! Shoo it away before it eats your crop!";
	}

	public static class Settings
	{
		/// <summary>
		/// Keys under which each setting is stored and read back.
		/// </summary>
		public static string MusicMuted = "music-muted";
		public static string MusicVolume = "music-volume";
		public static string SoundsMuted = "sounds-muted";
		public static string SoundsVolume = "sounds-volume";
		public static string Help = "help";
		public static string PlayerInitials = "player-initials";
	}

	public static class RushOrder
	{
		/// <summary>
		/// A Vector2 assigned to a Vector3 converts implicitly, with z set to 0.
		/// </summary>
		public static Vector3 OrderPosition = new Vector2(35, -100);
		public static int YOffset = -100;
		public static int MinHeight = 220;
	}

	public static class Params
	{
		public static string Moving = "moving";
		public static string Planting = "planting";
		public static string Start = "start";
		public static string Stop = "stop";
	}

	public static class Animations
	{
		public static string ShowProgress = "show-progress";
	}

	public static class AnimationLayers
	{
		/// <summary>
		/// Unity's default name for an animator's first layer.
		/// </summary>
		public static string Base = "Base Layer";
	}
}
