/*
 * Builds a paylines legend: each SetPaylineNode call clones the node template under this screen
 * and labels it "Line N" by call count, and the node draws a rows-by-reels grid tinting the
 * payline's cells.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaylineInfoNode : MonoBehaviour 
{
	public GridLayoutGroup grid;
	public Image symbolNode;
	public Text label;
	
	public void SetNode(int rows, int[] line, Color color, string n)
	{
		grid.constraintCount = line.Length;

		for(int i = 0; i < rows; i++)
		{
			for(int j = 0; j < line.Length; j++)
			{
				Image image = Instantiate(symbolNode).GetComponent<Image>();
				image.GetComponent<RectTransform>().SetParent(grid.GetComponent<RectTransform>(), false);
				// line[j] holds the row hit on reel j; with rows 3, line {1,1,1} tints the middle
				// row.
				if(line[j] == i)
				{
					image.color = color;
				}
			}
		}
		
		label.text = n;
	}
}

public class PaylinesScreen : MonoBehaviour
{
	public RectTransform plNodeBlueprint;
	private int lCount;
	
	public void SetPaylineNode(int rows, int[] line, Color color)
	{
		RectTransform grid = gameObject.GetComponent<RectTransform>();
		PaylineInfoNode node = Instantiate(plNodeBlueprint).GetComponent<PaylineInfoNode>();
		node.gameObject.GetComponent<RectTransform>().SetParent(grid, false);
	
		lCount++;
		node.SetNode(rows, line, color, "Line " + lCount);
	}
}
