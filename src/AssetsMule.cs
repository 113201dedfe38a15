/*
 * Holds the shared sprites: a background, a frame and symbols.
 */
using UnityEngine;

public class AssetsMule : MonoBehaviour {
	public Sprite bG;
	public Sprite frame;
	public Sprite[] symbols;
}
