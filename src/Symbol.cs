/*
 * Wraps one reel symbol's id, image and animator. InitializeSymbol must run before Dance, which
 * moves the symbol into the dancing area while it dances and back under its reel afterwards.
 * RevealSymbol changes the id at once but only caches the sprite, which ChangeIcon applies later,
 * so scoring sees the new id before the picture changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Symbol : MonoBehaviour 
{
	private int id;
	private RectTransform rt;
	private RectTransform reelParent;
	private RectTransform dancingArea;
	private Image icon;
	private Animator animator;

	private Sprite cachedIcon;


	public int Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	void Awake()
	{
		rt = GetComponent<RectTransform>();
		icon = GetComponent<Image>();
		animator = GetComponent<Animator>();
	}

	public void InitializeSymbol(RectTransform p, RectTransform d)
	{
		reelParent = p;
		dancingArea = d;
	}

	public void SetSymbol(int i, Sprite s)
	{
		id = i;

		if (!icon)
		{
			icon = GetComponent<Image>();
		}
		icon.sprite = s;
	}

	public void RevealSymbol(int i, Sprite s)
	{
		id = i;
		cachedIcon = s;
		animator.SetTrigger("Reveal");
	}

	public void Squash()
	{
		animator.SetTrigger("Squash");
	}

	public void Dance(bool dance)
	{
		animator.SetBool("Dance", dance);

		if (dance)
		{
			rt.SetParent(dancingArea);
			// Restarts the attention animation from its first frame.
			animator.Play("SymbolAttention", 0, 0f);
		}
		else
		{
			rt.SetParent(reelParent);
		}
	}

	public void SpinSymbol(bool value)
	{
		animator.SetBool("Spinning", value);
	}

	private void ChangeIcon()
	{
		if(!icon)
		{
			icon = GetComponent<Image>();
		}

		if (cachedIcon)
		{
			icon.sprite = cachedIcon;
		}
	}
}
