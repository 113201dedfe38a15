/*
 * Runs a slot machine round. SetMachine builds the reels, the symbol grid and every payline with
 * its drawn indicator, SpinReels starts the reels, and Update polls them until all have stopped. A
 * chain of delayed calls then reveals mystery symbols when any are present, copies the visible
 * symbols into the lines grid, scores each payline and pays through the game manager. ShowLinesWon
 * animates the winning lines and picks a jackpot, big-win or all-of-a-kind dialog, then
 * CheckWheelSymbols either opens the wheel of fortune or readies the next spin. winningLines,
 * winningIndicators and winsInfo each gain one entry per paid line, so they share one index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI.Extensions;

public class SlotManager : MonoBehaviour 
{
	public AudioClip[] machineSounds;
	private AudioSource audio;

	public Sprite[] symbolIcons;

	public RectTransform reelPrefab;
	public RectTransform symbolPrefab;
	public RectTransform reelsArea;

	public RectTransform linesArea;
	public RectTransform allLinesParent;
	/// <summary>
	/// Drawn indicators by starting row, in the same order as that row's patterns in paylines, so
	/// staticLines[r][k] marks row k of paylines[r].
	/// </summary>
	private GameObject[][] staticLines;
	public UILineTextureRenderer plIndicator;
	/// <summary>
	/// Points per indicator: one per reel plus one end at each edge of allLinesParent.
	/// </summary>
	private int paylineVertices;

	public RectTransform sDancingArea;
	public RectTransform myBg;

	private GameManager gameManager;
	private HUDManager hudManager;

	private Reel[] reels;
	/// <summary>
	/// Visible symbols indexed [row, reel]; filled by AcquireLines once the reels stop.
	/// </summary>
	private Symbol[,] lines;

	private bool spinning;
	private bool readyToSpin;
	private bool autoSpin;
	private int betIndex;

	private int level;

	/// <summary>
	/// Seconds left before Update shows the next winning line; zero or less means no countdown is
	/// running.
	/// </summary>
	private float showLines;
	private int showingLine;
	private List<Symbol[]> winningLines;
	private List<GameObject> winningIndicators;
	private List<string> winsInfo;

	/// <summary>
	/// Payline rows grouped by starting row: paylines[r][k, reel] is the row that line k of group r
	/// uses on that reel.
	/// </summary>
	private int[][,] paylines;
	private int linesPlaying;

	private long totalWin;
	private bool gotJackpot;
	private bool allOfAKind;

	private bool paused;


	public bool ReadyToSpin
	{
		get
		{
			return readyToSpin;
		}
	}

	public bool AutoSpin
	{
		get
		{
			return autoSpin;
		}
		set
		{
			autoSpin = value;
		}
	}

	public int LinesPlaying
	{
		get
		{
			return linesPlaying;
		}
	}


	void Start () 
	{	
		audio = GetComponent<AudioSource>();

		gameManager = GameObject.FindGameObjectWithTag(Tags.gameManager).GetComponent<GameManager>();
		hudManager = GameObject.FindGameObjectWithTag(Tags.gameHUD).GetComponent<HUDManager>();

		winningLines = new List<Symbol[]>();
		winningIndicators = new List<GameObject>();
		winsInfo = new List<string>();

		showLines = 0f;
		showingLine = 0;	
	}
	
	void Update()
	{
		if (!paused)
		{
			if (spinning)
			{
				// spinning stays true after the loop only when some reel still spins; pushing i
				// past the end leaves the loop at the first spinning reel.
				for (int i=0; i<reels.Length; i++)
				{
					spinning = reels[i].Spinning;
					if (spinning)
					{
						i = reels.Length;
					}
				}

				if (!spinning)
				{
					audio.Stop ();

					bool mystery = false;
					// On the first mystery symbol found both indexes jump past their ends, so
					// mystery stays true after the loops.
					for (int i=0; i<lines.GetLength(0); i++)
					{
						for (int j=0; j<reels.Length; j++)
						{
							mystery = reels[j].IsMystery(i);
							if (mystery)		// Checking against every symbol would be too much
							{
								j = reels.Length;
								i = lines.GetLength(0);
							}
						}
					}

					// With mysteries, UncoverMysterySymbols runs after 0.5 s and calls
					// AcquireLines itself, so scoring reads the revealed symbols.
					if (mystery)
					{
						Invoke("UncoverMysterySymbols", 0.5f);
					}
					else
					{
						AcquireLines();
					}

					gameManager.SpinningStopped();
				}
			}
			else if (showLines > 0f)
			{
				// Counts down only while the reels are idle; reaching zero shows the next line,
				// which sets the timer back to two seconds.
				showLines -= Time.deltaTime;

				if (showLines <= 0f)
				{
					ShowWinningLines();
				}
			}
		}
	}


	public void SetMachine(int lvl, bool[] specs, Sprite[] smbls)
	{
		level = lvl;

		// Set Reels and symbols
		if (smbls != null && smbls.Length > 0 && smbls[0] != null)
		{
			// Icons are replaced only when the first given sprite exists; the array is cloned, so
			// later changes to the smbls array do not reach symbolIcons.
			symbolIcons = (Sprite[]) smbls.Clone();
		}

		// specs[0] picks five reels over four, specs[1] four visible rows over three.
		int xReels = specs[0] ? 5 : 4;
		int yReels = specs[1] ? 4 : 3;
		reels = new Reel[xReels];

		if (yReels == 4)
		{
			// Four-row machines grow the machine and its background to a height of 8.6 units.
			GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 8.6f);
			myBg.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 8.6f);
		}

		float reelsX = specs[0] ? -4.96f : -4.88f;		// This number made it fit just right!
		float firstReelY = 5f;		// This number made it fit right!

		float symbolsOffset = symbolPrefab.rect.height + (specs[1] ? 0.01f : 0.5f);		// Wooow! Got it to the pixel!
		for (int i=0; i<reels.Length; i++)
		{
			// Five reels spread around the middle one: i from 0 to 4 gives -0.28, -0.14, 0, 0.14,
			// 0.28; four reels shift 0.78 per reel, reaching 2.34 for the last.
			float reelShift = reels.Length == 5 ? 0.14f * (i-2) : 0.78f * i;	// Sorry, just trial and error

			RectTransform reelRT = (RectTransform) Instantiate(reelPrefab, new Vector2(reelsX + reelPrefab.rect.width*i + reelShift, 0f), Quaternion.identity);
			reelRT.SetParent(reelsArea);

			// Each reel holds two more symbols than visible rows, stacked downward from firstReelY
			// one symbolsOffset apart.
			Symbol[] reelSymbols = new Symbol[yReels + 2];
			for (int j=0; j<reelSymbols.Length; j++)
			{
				RectTransform symbolRT = (RectTransform) Instantiate(symbolPrefab, new Vector2(reelRT.position.x, firstReelY - (j * symbolsOffset)), Quaternion.identity);
				symbolRT.SetParent(reelRT);
				reelSymbols[j] = symbolRT.GetComponent<Symbol>();
				reelSymbols[j].InitializeSymbol(reelRT, sDancingArea);
			}

			reels[i] = reelRT.GetComponent<Reel>();
			reels[i].SetReel(symbolIcons, reelSymbols, firstReelY, -firstReelY - symbolsOffset, symbolsOffset);
		}

		// Set Lines
		lines = new Symbol[yReels, xReels];
		paylineVertices = reels.Length + 2;		// N Symbols + Left and Right ends

		// The indicator canvas is 100 times the reels area height; SpawnStaticLineIndicator maps
		// positions by this ratio.
		allLinesParent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, reelsArea.rect.height * 100f);

		paylines = BuildPaylines(yReels, xReels, lvl);
		for (int i=0; i<paylines.Length; i++)
		{
			// Lines playing is the row count of every payline group added together.
			linesPlaying += paylines[i].GetLength(0);
		}


		// Set important variables
		betIndex = 0;
		readyToSpin = true;
	}

	public void PauseMachine(bool value)
	{
		// Resuming unpauses the audio only when sound effects are on; the pause state also goes to
		// every reel.
		if (value)
		{
			audio.Pause();
		}
		else if (AudioManager.Instance.Sfx)
		{
			audio.UnPause();
		}

		paused = value;

		foreach (var r in reels)
		{
			r.Paused = value;
		}
	}

	public void SpinReels(int bI)
	{
		// Play spinning sound
		if (AudioManager.Instance.Sfx)
		{
			// Resets the pitch that ShowLinesWon may have raised, plays the start clip once, then
			// starts the source's own clip, which Update stops when all reels halt.
			audio.pitch = 1f;
			audio.PlayOneShot(machineSounds[0]);
			audio.Play();
		}

		if (totalWin > 0)
		{
			// Shows the previous round's win before it is replaced, since totalWin is only reset
			// when scoring starts.
			hudManager.ShowTotalWin("LAST WIN: " + string.Format("{0:#,##0}", totalWin) + "  ");
		}

		betIndex = bI;
		readyToSpin = false;

		// Clears the previous round's highlights; the three lists are emptied together so their
		// indexes stay aligned.
		foreach (var winInd in winningIndicators)
		{
			winInd.SetActive(false);
		}
		winningLines.Clear();
		winningIndicators.Clear();
		winsInfo.Clear();
		showLines = 0f;

		for (int i=0; i<reels.Length; i++)
		{
			// Each reel gets a value 0.2 larger than the one before: 0.2, 0.4, up to 1.0 for the
			// fifth reel.
			reels[i].Spin(0.2f + (i*0.2f));
		}

		spinning = true;
	}

	public void StopReels()
	{
		// Stops every reel only while a spin is running and the first reel no longer reports
		// Spinning.
		if (spinning && !reels[0].Spinning)
		{
			for (int i=0; i<reels.Length; i++)
			{
				reels[i].Stop();
			}
		}
	}

	public void UncoverMysterySymbols()
	{
		for (int i=0; i<lines.GetLength(0); i++)
		{
			for (int j=0; j<reels.Length; j++)
			{
				// Reveals every visible row on every reel, then waits 0.2 s before reading the
				// symbols.
				reels[j].RevealMystery(i);
			}
		}

		Invoke("AcquireLines", 0.2f);
	}

	public void AcquireLines()
	{
		for (int i=0; i<lines.GetLength(0); i++)
		{
			for (int j=0; j<reels.Length; j++)
			{
				// Takes the reel's symbol at visible row i; payline row indexes point into these
				// rows.
				lines[i,j] = reels[j].ReturnSymbol(i);
			}
		}

		Invoke("CheckMatchingSymbols", 0.3f);
	}

	private void CheckMatchingSymbols()
	{
		// Clears the round totals before CheckLine adds to them through PayMatchedSymbols.
		totalWin = 0;
		gotJackpot = allOfAKind = false;

		for (int i=0; i<paylines.Length; i++)
		{
			CheckLine(paylines[i], i);
		}

		StartCoroutine(ShowLinesWon());
	}

	IEnumerator ShowLinesWon()
	{
		yield return new WaitForSeconds(0.1f);

		int i = 0;
		while (i<winningIndicators.Count)
		{
			if (AudioManager.Instance.Sfx)
			{
				// Pitch rises 0.15 per winning line and clamps at 3: the first line plays at 1,
				// the fifth at 1.6, the fifteenth and later at 3.
				audio.pitch = Mathf.Clamp(1f + i*0.15f, 1f, 3f);
				audio.PlayOneShot(machineSounds[1]);
			}

			List<Symbol> happySymbols = new List<Symbol>();
			Symbol[] wLine = winningLines[i];

			Symbol firstSymbol = wLine[0];
			int nextSymbolIndex = 1;
			// Leading wild symbols match any kind; the first symbol that isn't wild sets the kind
			// to match.
			while (nextSymbolIndex < wLine.Length && firstSymbol.Id == SlotSpecs.wildID)
			{
				happySymbols.Add(firstSymbol);
				firstSymbol = wLine[nextSymbolIndex];
				nextSymbolIndex++;
			}

			// Collects the run after the first non-wild kind and ends at the first symbol that is
			// neither that kind nor wild, the same rule CheckLine pays by, so the paid symbols
			// squash.
			for (int j=nextSymbolIndex; j<wLine.Length; j++)
			{
				if (firstSymbol.Id == wLine[j].Id || wLine[j].Id == SlotSpecs.wildID)
				{
					happySymbols.Add(wLine[j]);
				}
				else
				{
					j = wLine.Length;
				}
			}

			// firstSymbol is added last, so a paid run of three already has two entries here.
			if (happySymbols.Count > 1)
			{
				happySymbols.Add(firstSymbol);
				foreach (var s in happySymbols)
				{
					s.Squash();
				}
			}

			winningIndicators[i].SetActive(true);

			yield return new WaitForSeconds(0.3f);
			i++;
		}

		if (winningLines.Count > 0)
		{
			yield return new WaitForSeconds(0.3f);

			// In auto spin the highlights are cleared before the next spin, since ShowWinningLines
			// will not cycle them.
			if (autoSpin)
			{
				foreach (var wIndicator in winningIndicators)
				{
					wIndicator.SetActive(false);
				}

				yield return new WaitForSeconds(0.1f);
			}
		}

		showingLine = 0;


		if (gotJackpot)
		{
			// Play Jackpot sound
			if (AudioManager.Instance.Sfx)
			{
				audio.pitch = 1f;
				audio.PlayOneShot(machineSounds[3]);
			}

			// Line pays were already credited, so only the extra nine times is paid here: a 500
			// total pays 4,500 more and shows 5,000.
			long jackpotBonus = totalWin * 10;
			gameManager.PayUser((int)(jackpotBonus - totalWin));
			totalWin = jackpotBonus;
			hudManager.ShowWinDialog(HUDManager.winDialog.Jackpot, string.Format("{0:#,##0}", totalWin));
			yield return new WaitForSeconds(3.8f);
			hudManager.ShowHUD();
		}
		else if (totalWin >= SlotSpecs.betsList[level][betIndex] * 3)
		{
			// Play Big Win sound
			if (AudioManager.Instance.Sfx)
			{
				audio.pitch = 1f;
				audio.PlayOneShot(machineSounds[3]);
			}

			// Big win at three times the current bet, huge win at six: with a bet of 100, 300 to
			// 599 is big and 600 or more is huge.
			if (totalWin >= SlotSpecs.betsList[level][betIndex] * 6)
			{
				hudManager.ShowWinDialog(HUDManager.winDialog.HugeWin, string.Format("{0:#,##0}", totalWin));
			}
			else
			{
				hudManager.ShowWinDialog(HUDManager.winDialog.BigWin, string.Format("{0:#,##0}", totalWin));
			}
			
			yield return new WaitForSeconds(3.8f);
			hudManager.ShowHUD();
		}
		else if (allOfAKind)
		{
			// Play AllOfAKind sound
			if (AudioManager.Instance.Sfx)
			{
				audio.pitch = 1f;
				audio.PlayOneShot(machineSounds[2]);
			}

			// All-of-a-kind shows only when no jackpot or big win did; the dialog text is the reel
			// count.
			hudManager.ShowWinDialog(HUDManager.winDialog.SameKind, reels.Length.ToString());
			yield return new WaitForSeconds(1.6f);
			hudManager.ShowHUD();
		}
		if (totalWin > 0)
		{
			hudManager.ShowTotalWin("TOTAL WIN: " + string.Format("{0:#,##0}", totalWin) + "  ");
		}
		
		StartCoroutine(CheckWheelSymbols());
	}

	IEnumerator CheckWheelSymbols()
	{
		yield return new WaitForSeconds(0.2f);

		List<Symbol> wheelSymbols = new List<Symbol>();
		// Counts bonus symbols anywhere in the visible grid, not only on paylines.
		for (int i=0; i<lines.GetLength(0); i++)
		{
			for (int j=0; j<lines.GetLength(1); j++)
			{
				if (lines[i,j].Id == SlotSpecs.bonusID)
				{
					wheelSymbols.Add(lines[i,j]);
				}
			}
		}

		// Three or more bonus symbols spin for one second and then open the wheel; fewer go
		// straight to GettingReadyToSpin.
		if (wheelSymbols.Count > 2)
		{
			foreach (var w in wheelSymbols)
			{
				w.SpinSymbol(true);
			}

			gameManager.PlayWheelIntro();
			yield return new WaitForSeconds(1f);

			foreach (var w in wheelSymbols)
			{
				w.SpinSymbol(false);
			}

			hudManager.GoToWheelOfFortune(true);
		}
		else
		{
			GettingReadyToSpin();
		}
	}

	public void GettingReadyToSpin()
	{
		readyToSpin = true;

		// Auto spin starts the next round after 0.2 s; otherwise the winning lines start cycling.
		if (autoSpin)
		{
			Invoke("LetUsSpinAgain", 0.2f);
		}
		else if (winningLines.Count > 0)
		{
			ShowWinningLines();
		}
	}

	private void LetUsSpinAgain()
	{
		gameManager.SpinReels(false);
	}


	private void CheckLine(int[,] currentLine, int index)
	{
		List<Symbol> sameSymbols = new List<Symbol>();

		Symbol firstSymbol;

		// Each row of currentLine is one payline; its symbols are read from lines using that
		// payline's row on each reel.
		for (int i=0; i<currentLine.GetLength(0); i++)
		{
			Symbol[] symbolsLine = new Symbol[reels.Length];
			for (int j=0; j<symbolsLine.Length; j++)
			{
				symbolsLine[j] = lines[currentLine[i, j], j];
			}

			firstSymbol = symbolsLine[0];
			int next = 1;
			// Skips leading wild symbols so that firstSymbol becomes the first symbol that isn't
			// wild, or the last one on the line.
			for (; next<symbolsLine.Length && firstSymbol.Id == SlotSpecs.wildID; firstSymbol=symbolsLine[next], next++)		// Wild symbols should be leftmost
			{
				sameSymbols.Add(firstSymbol);
			}

			// Starts just after the first non-wild symbol and ends at the first mismatch, so only
			// an unbroken run from the leftmost reel counts.
			for (int j=next; j<symbolsLine.Length; j++)
			{
				if (firstSymbol.Id == symbolsLine[j].Id || symbolsLine[j].Id == SlotSpecs.wildID)		// The other symbols should be next to each other
				{
					sameSymbols.Add(symbolsLine[j]);
				}
				else
				{
					j = symbolsLine.Length;
				}
			}

			// For W,3,3,5,3 the list holds W and the second 3, then firstSymbol 3 is added for a
			// run of three; a line of five wilds ends with all five, so every paid run has at
			// least three.
			if (sameSymbols.Count > 1)
			{
				// Make sure there's no Wheel of Fortune symbol included on payline
				bool noWheelNear = true;
				// A run that includes a bonus symbol pays nothing and is not highlighted.
				sameSymbols.Add(firstSymbol);
				for (int j=0; j<sameSymbols.Count; j++)
				{
					if (sameSymbols[j].Id == SlotSpecs.bonusID)
					{
						noWheelNear = false;
						j = sameSymbols.Count;
					}
				}

				if (noWheelNear)
				{
					// Pay user for the matching symbols
					PayMatchedSymbols(sameSymbols);
					
					// Add the winning line to the list
					winningLines.Add(symbolsLine);

					// Add the indicator streak to the list
					winningIndicators.Add(staticLines[index][i]);
				}
			}

			// The list is reused for the next payline row.
			sameSymbols.Clear();
		}
	}

	private void PayMatchedSymbols(List<Symbol> mSymbols)
	{
		int symbId = -1;
		for (int i=0; i<mSymbols.Count; i++)
		{
			symbId = mSymbols[i].Id;
			// Takes the first symbol that isn't wild as the paying kind; a line of wild symbols
			// only stays wildID.
			if (symbId != SlotSpecs.wildID)
			{
				i = mSymbols.Count;
			}
		}

		if (mSymbols.Count == reels.Length)		// All symbols are the same -> allOfAKind
		{
			allOfAKind = true;
		}

		int symbolPay = 0;
		// Pay column by run length: three symbols read column 0, four column 1, five column 2.
		int paySymbolSetIndex = mSymbols.Count - 3;
		// Ids share pay-table rows: 0 alone, 1 and 2, 3 to 5, then 6, then 7, then 8 together with
		// wild; a full-length run of 8 or of wild also sets the jackpot.
		switch(symbId)
		{
		case 0:
			symbolPay = SlotSpecs.symbolPaySet0[0, paySymbolSetIndex];
			break;
		case 1: case 2:
			symbolPay = SlotSpecs.symbolPaySet0[1, paySymbolSetIndex];
			break;
		case 3: case 4: case 5:
			symbolPay = SlotSpecs.symbolPaySet0[2, paySymbolSetIndex];
			break;
		case 6:
			symbolPay = SlotSpecs.symbolPaySet0[3, paySymbolSetIndex];
			break;
		case 7:
			symbolPay = SlotSpecs.symbolPaySet0[4, paySymbolSetIndex];
			break;
		case 8:
			symbolPay = SlotSpecs.symbolPaySet0[5, paySymbolSetIndex];
			if (mSymbols.Count == reels.Length)
			{
				gotJackpot = true;
			}
			break;
		case SlotSpecs.wildID:
			symbolPay = SlotSpecs.symbolPaySet0[5, paySymbolSetIndex];
			if (mSymbols.Count == reels.Length)
			{
				gotJackpot = true;
			}
			break;
		case SlotSpecs.bonusID:
			// Stop there!
			break;
		default:
			break;
		}

		// The table value is multiplied by the bet scaled by betKey and floored: pay 5 with a
		// scaled bet of 40.7 gives 200.
		int realPay = symbolPay * Mathf.FloorToInt(SlotSpecs.betsList[level][betIndex] * SlotSpecs.betKey);

		// One entry per call keeps winsInfo aligned with winningLines, even when the pay is zero.
		winsInfo.Add("x" + mSymbols.Count + " " + SlotSpecs.symbolNameSets[level][symbId] + " pays " + string.Format("{0:#,##0}", realPay) + "  ");

		if (realPay > 0)
		{
			totalWin += realPay;
			gameManager.PayUser(realPay);
		}
	}

	private void ShowWinningLines()
	{
		// Highlights the line at showingLine, makes its run dance and shows its text; with no wins
		// nothing happens.
		if (winningLines.Count > 0 && showingLine < winningLines.Count)
		{
			// Calls StopSymbolsDancing on each reel before the next line's symbols dance.
			foreach (var rr in reels)
			{
				rr.StopSymbolsDancing();
			}

			List<Symbol> danceList = new List<Symbol>();
			Symbol[] sLine = winningLines[showingLine];
			foreach (var wIndicator in winningIndicators)
			{
				wIndicator.SetActive(false);
			}
			winningIndicators[showingLine].SetActive(true);

			Symbol firstSymbol = sLine[0];
			int next = 1;
			for (; next<sLine.Length && firstSymbol.Id == SlotSpecs.wildID; firstSymbol=sLine[next], next++)		// Wild symbols should be leftmost
			{
				danceList.Add(firstSymbol);
			}

			for (int i=next; i<sLine.Length; i++)
			{
				if (firstSymbol.Id == sLine[i].Id || sLine[i].Id == SlotSpecs.wildID)		// The other symbols should be next to each other
				{
					danceList.Add(sLine[i]);
				}
				else
				{
					i = sLine.Length;
				}
			}

			if (danceList.Count > 1)
			{
				danceList.Add(firstSymbol);
				foreach (var s in danceList)
				{
					s.Dance(true);
				}
			}

			hudManager.ShowWinInfo(winsInfo[showingLine]);

			// Wraps to the first line and rearms the two-second countdown that Update uses to call
			// this again.
			showingLine++;
			if (showingLine >= winningLines.Count)
			{
				showingLine = 0;
			}
			showLines = 2f;
		}
	}


	private int[][,] BuildPaylines(int rows, int reels, int lvl)
	{
		staticLines = new GameObject[rows][];

		int[][,] lines = new int[rows][,];

		// The pattern set follows the reel count; each tier enabled for this level adds its
		// patterns, each paired with its tier's color.
		int[][][] basePatterns = reels == 4 ? SlotSpecs.paylinesx4Patterns : SlotSpecs.paylinesx5Patterns;

		bool[] pTiers = SlotSpecs.machinesLinesTiers[lvl];

		List<int[]> pIndexes = new List<int[]>();
		List<Color> pColors = new List<Color>();
		for (int i=0; i<basePatterns.Length; i++)
		{
			if (pTiers[i])
			{
				foreach (int[] j in basePatterns[i])
				{
					pIndexes.Add(j);
					pColors.Add(SlotSpecs.paylinesColors[i]);
				}
			}
		}
		int[][] finalIndexes = pIndexes.ToArray();
		Color[] finalColors = pColors.ToArray();

		// Rows are filled from both ends inward, generating the top row and mirroring it onto the
		// bottom one: with three rows, row 0 mirrors to row 2 and row 1 is generated alone; with
		// four, 0 pairs with 3 and 1 with 2.
		bool buildLines = true;
		int top = 0;
		int bottom = lines.Length - 1;
	
		while (buildLines)
		{
			if (top < bottom)
			{
				PatternPermutations pP = PermutatePatterns(finalIndexes, rows, reels, top, finalColors);
				lines[top] = CreateRectangularArray(pP.permutationsList);
				staticLines[top] = pP.pIndicators.ToArray();

				// Mirroring reuses the top row's colors in order, so each mirrored line keeps its
				// source line's color.
				pP = MirrorLine(lines[top], top, bottom, pP.colors.ToArray());
				lines[bottom] = pP.permutations2D;
				staticLines[bottom] = pP.pIndicators.ToArray();

				top++;
				bottom--;
			}
			else
			{
				if (top == bottom)
				{
					PatternPermutations pP = PermutatePatterns(finalIndexes, rows, reels, top, finalColors);
					lines[top] = CreateRectangularArray(pP.permutationsList);
					staticLines[top] = pP.pIndicators.ToArray();
				}

				buildLines = false;
			}
		}

		return lines;
	}

	private PatternPermutations PermutatePatterns(int[][] patterns, int rows, int reels, int originalIndex, Color[] lColors)
	{
		List<int[]> permutationsList = new List<int[]>();
		List<Color> colors = new List<Color>();
		List<GameObject> indicators = new List<GameObject>();

		bool keepPermutating;
		for (int b=0; b<patterns.Length; b++)
		{
			keepPermutating = true;
			int repeats = 1;

			while (keepPermutating)
			{
				int[] line = new int[reels];

				bool realPattern = true;
				int fixX;

				for (int c=0; c<line.Length; c++)
				{
					// A pattern is an offset per reel, scaled by repeats and moved to the starting
					// row: offsets 0,1,1,1,0 from row 0 with three rows give rows 0,1,1,1,0 then
					// 0,2,2,2,0.
					fixX = patterns[b][c] * repeats + originalIndex;

					if (fixX >= 0 && fixX < rows)
					{
						line[c] = fixX;
					}
					else
					{
						// Any reel leaving the grid drops this candidate, so no color or indicator
						// is added for it.
						realPattern = false;
						c = line.Length;
					}
				}

				if (realPattern)
				{
					permutationsList.Add(line);
					colors.Add(lColors[b]);
					indicators.Add(SpawnStaticLineIndicator(line, lColors[b]));
				}

				repeats++;

				// The first pattern is tried with repeats 1 only; the others with 1 up to rows
				// minus one.
				if (b == 0)
				{
					repeats = rows;
				}

				if (repeats >= rows)
				{
					keepPermutating = false;
				}
			}
		}

		return new PatternPermutations {permutationsList = permutationsList, colors = colors, pIndicators = indicators};
	}

	private PatternPermutations MirrorLine(int[,] line, int baseIndex, int targetIndex, Color[] lColors)
	{
		int[,] mirrored = (int[,])line.Clone();
		List<GameObject> pIndicators = new List<GameObject>();

		int l0 = line.GetLength(0);
		int l1 = line.GetLength(1);

		int difference = 0;
		for (int i=0; i<l0; i++)
		{
			int[] indCoords = new int[l1];

			for (int j=0; j<l1; j++)
			{
				// Reflects each row about the pair as target + (base - row), so base 0 and target
				// 2 turn rows 0,1,1,1,0 into 2,1,1,1,2.
				difference = baseIndex - line[i, j];
				mirrored[i , j] = targetIndex + difference;
				indCoords[j] = mirrored[i, j];
			}

			pIndicators.Add(SpawnStaticLineIndicator(indCoords, lColors[i]));
		}

		return new PatternPermutations {permutations2D = mirrored, pIndicators = pIndicators};
	}

	private static T[,] CreateRectangularArray<T> (IList<T[]> arrays)
	{
		if (arrays.Count > 0)
		{
			// Width comes from the first array, so every array must be at least that long; an
			// empty list gives null.
			int minorLength = arrays[0].Length;

			T[,] ret = new T[arrays.Count, minorLength];
			
			for (int i=0; i < arrays.Count; i++)
			{
				var array = arrays[i];
				for (int j=0; j < minorLength; j++)
				{
					ret[i, j] = array[j];
				}
			}
			return ret;
		}
		else
		{
			return null;
		}	
	}

	private GameObject SpawnStaticLineIndicator(int[] line, Color color)
	{
		RectTransform newLineStatic = Instantiate(plIndicator.gameObject).GetComponent<RectTransform>();
		UILineTextureRenderer newLineRenderer = newLineStatic.GetComponent<UILineTextureRenderer>();

		Vector2[] linePath = new Vector2[reels.Length];

		newLineStatic.gameObject.name = "Payline";

		for (int i=0; i<linePath.Length; i++)
		{
			// Maps each symbol's position from the reels area, centred on zero, to allLinesParent
			// by adding half the size and scaling by the size ratio: with a height ratio of 100, y
			// = -2 in a 6-high area becomes 100.
			Vector2 indPos = reels[i].ReturnSymbol(line[i]).transform.position;
			linePath[i] = new Vector2((indPos.x + reelsArea.rect.width * 0.5f) * (allLinesParent.rect.width / reelsArea.rect.width), (indPos.y + reelsArea.rect.height * 0.5f) * (allLinesParent.rect.height / reelsArea.rect.height));
		}

		newLineStatic.SetParent(allLinesParent, false);

		SetPathForIndicator(newLineRenderer, linePath);
		newLineRenderer.color = color;

		// Looked up here in case Start has not assigned it yet.
		if (hudManager == null)
		{
			hudManager = GameObject.FindGameObjectWithTag(Tags.gameHUD).GetComponent<HUDManager>();
		}
		hudManager.SetPaylinesInfo(line, color, reels[0].Length - 2);

		return newLineStatic.gameObject;
	}

	private void SetPathForIndicator(UILineTextureRenderer indicator, Vector2[] path)
	{
		indicator.Points = new Vector2[paylineVertices];

		Vector3[] vertPath = new Vector3[paylineVertices];

		for (int i=0; i<paylineVertices; i++)
		{
			// Point 0 sits at the left edge at the first symbol's height, the middle points at the
			// symbols, and the last at the right edge at the last symbol's height; five reels give
			// seven points.
			if (i == 0)
			{
				vertPath[i] = new Vector2(0, path[i].y);
			}
			else if (i < paylineVertices-1)
			{
				vertPath[i] = path[i-1];
			}
			else
			{
				vertPath[i] = new Vector2(allLinesParent.rect.width, path[i-2].y);
			}

			indicator.Points[i] = vertPath[i];
		}
	}
}
