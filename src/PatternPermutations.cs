/*
 * Carries one payline group's rows, their colors and their drawn indicators between the
 * SlotManager line builders.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatternPermutations
{
	public List<int[]> permutationsList;
	public int[,] permutations2D;
	public List<Color> colors;
	public List<GameObject> pIndicators;
}
