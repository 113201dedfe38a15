/*
 * Triggers the frame's "appear" animation half a second after start; ShowMachine then enables the
 * frame image, puts the canvas at sorting order 0 and triggers the HUD's "enter".
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelMachine : MonoBehaviour 
{
	public Canvas machineCanvas;
	public RectTransform machineFrame;
	public RectTransform frameBg;
	public Image frameImage;

	public Animator animHUD;

	private Animator animFrame;
	
	// Use this for initialization
	void Start () 
	{
		animFrame = GetComponent<Animator>();
		Invoke("MachineShrinks", 0.5f);
	}
	
	public void ShowMachine()
	{
		frameImage.enabled = true;
		machineCanvas.sortingOrder = 0;
		animHUD.SetTrigger("enter");
	}

	void MachineShrinks()
	{
		animFrame.SetTrigger("appear");
	}
}
