/*
 * Static level tables: unlockReqs and lvlsNames each hold ten entries, one per level index.
 */
using UnityEngine;

public class SettingsLevels : MonoBehaviour {
    /// <summary>
    /// Each row holds two ints, and the first row is all zeros.
    /// </summary>
    public static int[][] unlockReqs = new int[][] {
      new int[2],
      new[] { 2500000, 0 },
      new[] { 5000000, 0 },
      new[] { 600, 1 },
      new[] { 1100, 1 },
      new[] { 170, 2 },
      new[] { 264, 2 },
      new[] { 33, 3 },
      new[] { 45, 3 },
      new[] { 13, 4 }
    };
    public static string[] lvlsNames = new string[] {
    "Boardwalk Paradise",
    "Beachside Resort",
    "Under The Sea",
    "Fortune Teller",
    "Circus Show",
    "Zoo Safari",
    "Arcade Center",
    "Candyland Adventure",
    "Yacht Party",
    "Da’ Club"
    };
}
