/*
 * Provides small extension helpers: elapsed-time arithmetic, a deterministic string hash, display
 * names for ganja types, and one-line predicates on farmer actions and rush order states.
 */
using System;

internal static class Extensions
{
    /// <summary>
    /// Returns the elapsed time from start to this value. For example, Time.time.Since(planted)
    /// with 12.5 and 10 gives 2.5.
    /// </summary>
    public static float Since(this float time, float start)
    {
        return time - start;
    }

    /// <summary>
    /// The same number in every run, unlike string.GetHashCode, which .NET seeds per process; help
    /// messages are stored under it.
    /// </summary>
    public static int GetStableHashCode(this string text)
    {
        // unchecked lets the multiplication wrap on overflow instead of throwing in a checked
        // build. For "ab": 17*31+97 = 624, then 624*31+98 = 19442.
        unchecked
        {
            var hash = 17;
            foreach (var c in text)
            {
                hash = hash * 31 + c;
            }
            return hash;
        }
    }

    public static string GetName(this GanjaType type)
    {
        // Any value other than the four listed throws, so a new GanjaType needs a name here.
        switch (type)
        {
            case GanjaType.OGKush:
                return "OG Kush";
            case GanjaType.PurpleHaze:
                return "Purple Haze";
            case GanjaType.SourDiesel:
                return "Sour Diesel";
            case GanjaType.WhiteWidow:
                return "White Widow";
            default:
                throw new Exception("add a type");
        }
    }

    /// <summary>
    /// Each of these predicates is an exact equality test against a single enum member.
    /// </summary>
    public static bool IsPlanting(this FarmerAction action)
    {
        return action == FarmerAction.Plant;
    }

    public static bool IsCutting(this FarmerAction action)
    {
        return action == FarmerAction.Cut;
    }

    public static bool IsHarvesting(this FarmerAction action)
    {
        return action == FarmerAction.Harvest;
    }

    public static bool IsBribing(this FarmerAction action)
    {
        return action == FarmerAction.Bribe;
    }

    public static bool IsShooing(this FarmerAction action)
    {
        return action == FarmerAction.Shoo;
    }

    public static bool IsNothing(this FarmerAction action)
    {
        return action == FarmerAction.None;
    }

    public static bool IsActive(this RushOrderStatus status)
    {
        return status == RushOrderStatus.Active;
    }

    public static bool IsFulfilled(this RushOrderStatus status)
    {
        return status == RushOrderStatus.Fulfilled;
    }
}
