using UnityEngine;

public class Reel : MonoBehaviour 
{
	public AudioClip stopSfx;
	public AudioClip revealSfx;
	private AudioSource audio;

	private Sprite[] symbolIcons;
	private Symbol[] mySymbols;

	private float topLimit;			// Position of top most screen border
	private float downLimit;		// Position of bottom most screen border
	private float symbolsDistance;	// Distance between each one
	/// <summary>
	/// Holds the seconds of spin left. Values at or below 0 mean stopped.
	/// </summary>
	private float spinning;			// Is this columnn spinning? Value 0 means that it's not (see below...)
	private int firstIndex;			// Index of the array which currently holds the first symbol
	
	//Spin duration
	private float spinTime = 2f;
	private float spinSpeed = 50f;

	public int Length { get{ return mySymbols.Length; } }

	// Are we spinning?
	private Animator animator;		// Triggers Stopping
	public bool Spinning
	{ 
		get 
		{ 
			// Pausing keeps the spin time left. Spinning stays true while paused.
			return (spinning > 0f); 
		}
	}

	private bool paused;
	public bool Paused
	{
		get 
		{
			return paused;
		}
		set
		{
			paused = value;
		}
	}
	
	// Set up reference components
	
	void Start()
	{
		audio = GetComponent<AudioSource>();
	}
	
	// If we're spinning, rearrange symbols so
	// they appear to move continuously
	
	void Update()
	{
		if(!paused && spinning > 0f)
		{
			spinning -= Time.deltaTime;

			foreach(Symbol symbol in mySymbols)
			{
				symbol.transform.Translate(Vector3.down * Time.deltaTime * spinSpeed);
				
				// A symbol leaving the bottom wraps to the top, keeping its overshoot so spacing
				// holds, and gets a fresh random symbol.
				if(symbol.transform.position.y < downLimit)
				{
					float distance = downLimit - symbol.transform.position.y;
					symbol.transform.position = new Vector3(symbol.transform.position.x, topLimit - distance, 0f);
					
					// Get me a new random symbol, it's based on the procentage
					int newSymbol = GetNewSymbol();
					symbol.SetSymbol(newSymbol, symbolIcons[newSymbol]);
					
					// Redefine the index control to the top most element as it could've changed
					for(int i = 0; i < mySymbols.Length; i++)
					{
						if(symbol == mySymbols[i])
						{
							// The symbol that just wrapped is now the top one, so visible indexes
							// shift with it.
							firstIndex = i;
							break;
						}
					}
				}
			}

			// Reaching zero in Update aligns and plays the stop sound, just as Stop() does.
			if(spinning <= 0f)
			{
				AlignSymbols();
			}
		}
	}

	public void SetReel(Sprite[] icons, Symbol[] symbols, float topL, float downL, float sDistance)
	{
		symbolIcons = icons;
		mySymbols = symbols;

		for(int i = 0; i < mySymbols.Length; i++)
		{
			// Starting symbols come from the mystery table, so the first screen never shows a
			// mystery symbol.
			int newSymbol = RevealMysterySymbol();
			mySymbols[i].SetSymbol(newSymbol, symbolIcons[newSymbol]);
		}
		
		topLimit = topL;
		downLimit = downL;
		symbolsDistance = sDistance;
		firstIndex = 0;
		
		animator = GetComponent<Animator>();
	}

	public void StopSymbolsDancing()
	{
		foreach(Symbol symbol in mySymbols)
		{
			symbol.Dance(false);
		}
	}


	
	// Start spinning
	
	public void Spin(float offset)
	{
		StopSymbolsDancing();

		// Duration scales with offset. Example: offset 1.5 gives 3 seconds.
		spinning = (spinTime * offset);
	}
	
	// Stop spinning
	
	public void Stop()
	{
		// Only a running reel aligns, so a reel that already stopped won't play the stop sound
		// twice.
		if(spinning > 0f)
		{
			spinning = 0f;
			AlignSymbols();
		}
	}
	
	public bool IsMystery(int line)
	{
		int index = RealIndex(line);
		// Id 11 is the mystery symbol. In GetNewSymbol it is index 11, with weight 8 out of 100.
		return mySymbols[index].Id == 11;
	}
	
	public void RevealMystery(int line)
	{
		int index = RealIndex(line);
		if(mySymbols[index].Id == 11)
		{
			// The reveal sound plays only if the symbol really was a mystery one.
			if(AudioManager.Instance.Sfx)
			{
				audio.PlayOneShot(revealSfx);
			}
			int newSymbol = RevealMysterySymbol();
			mySymbols[index].RevealSymbol(newSymbol, symbolIcons[newSymbol]);
		}
	}
	
	public Symbol ReturnSymbol(int line)
	{
		// This will returns the proper array index
		// Index is the visible symbol

		int index = RealIndex(line);
		
		// Reveal any mystery symbol
		
		if(mySymbols[index].Id == 11)
		{
			int newSymbol = RevealMysterySymbol();
			mySymbols[index].RevealSymbol(newSymbol, symbolIcons[newSymbol]);
		}
		
		return mySymbols[index];
	}
	
	///	This method will transform the visible index into
	/// a proper array index, taking into account the current
	///	symbols' position and also the fact that there are some
	///	more hidden symbols on top of the reel.
	
	private int RealIndex(int line)
	{
		int index = firstIndex;
		// The +1 skips the hidden symbol above the visible ones. Line 0 is the top visible row. It
		// wraps only once, so line + 1 must stay below Length.
		index += line + 1;
		
		if(index > mySymbols.Length - 1)
		{
			index -= mySymbols.Length;
		}
		
		return index;
	}
	
	// The symbols move continually to give the
	// illusion of spinning, but in order to check
	// which ones are visible we have to make sure
	// they are properly aligned again
	
	private void AlignSymbols()
	{
		int index = firstIndex;
		
		// Align Symbols by Position
		
		for(int i = 0; i < mySymbols.Length; i++)
		{
			mySymbols[index].transform.position = new Vector3(mySymbols[i].transform.position.x, topLimit - (symbolsDistance * i), 0f);
			index++;
			
			if(index >= mySymbols.Length)
			{
				index = 0;
			}
		}

		if(AudioManager.Instance.Sfx)
		{
			audio.PlayOneShot(stopSfx);
		}
		animator.SetTrigger("Stop");
	}
	
	// Gets a random symbol based on its probability.
	
	private int GetNewSymbol()
	{
		// Weights sum to 100, so rand 0..99 always lands inside the table. Example: rand 12 falls
		// in 12..22 and gives index 1. The fallback branch covers tables summing below 100.
		int rand = Random.Range(0, 100);
		int index = 0;
		int[] weights = new int[] {12, 11, 11, 9, 9, 9, 8, 7, 6, 6, 4, 8};

		int sum = weights[0];
		
		while(rand >= sum)
		{
			index++;
			if(index < weights.Length)
			{
				sum += weights[index];
			}
			else
			{
				rand = sum - 1;
				index = weights.Length - 1;
			}
		}

		return index;
	}
	
	// Method that returns a random Symbol for Mystery ones
	
	private int RevealMysterySymbol()
	{
		int rand = Random.Range(0, 100);
		int index = 0;
		
		// Eleven weights, indices 0..10, which also sum to 100. A revealed symbol can never be 11,
		// the mystery id.
		int[] weights = new int[] {11, 10, 10, 10, 10, 10, 8, 8, 8, 8, 7};
		
		int sum = weights[0];
		
		while(rand >= sum)
		{
			index++;
			if(index < weights.Length)
			{
				sum += weights[index];
			}
			else
			{
				rand = sum - 1;
				index = weights.Length - 1;
			}
		}
		
		return index;
	}
	
}
