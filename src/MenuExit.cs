/*
 * Pause menu opened with Escape, with quit, erase and options buttons wired to click events in
 * Awake. Quit and erase each need a second click: the first arms the action and shows a confirm
 * text, and Update disarms it after 3 seconds while the menu is displayed. Independently, ten
 * minutes without mouse movement resets saved data and reloads scene 0 when autoRestart is set.
 * Opening options swaps the general container for the options one; Escape then returns to the
 * general page instead of closing.
 */
using UnityEngine;
using System.Collections;

public class MenuExit : MonoBehaviour {
	
	public static MenuExit Instance;
	
	public CustomButtonClick buttonQuit;
	public CustomButtonClick buttonErase;
	public CustomButtonClick buttonOptions;
	
	public TextMesh confirmQuit;
	public TextMesh confirmErase;
	
	//----------
	
	public float counterQuit = 3;
	public float counterErase = 3;
	
	public bool stateQuit = false;
	public bool stateErase = false;
	
	//-----------
	
	public bool isDisplayed = false;
	public GameObject container;
	
	/// <summary>
	/// Seconds since the mouse last moved. Keyboard input does not reset it.
	/// </summary>
	float compteurRestart = 0;
	
	float prevMouseX;
	float prevMouseY;

	public bool autoRestart = true;

	public bool inOptions = false;
	public GameObject containerOptions;
	public GameObject containerGeneral;

	void Awake()
	{	
		Instance = this;
		buttonQuit.OnClicked += QuitApplication;
		buttonErase.OnClicked += EraseProgress;
		buttonOptions.OnClicked += OpenOptions;
		prevMouseX = Input.mousePosition.x;
		prevMouseY = Input.mousePosition.y;
	}
	
	//---------------
	
	void EraseProgress()
	{
		{
			if (stateErase == false)
			{
				// The first click saves with SaveData(false) and arms the erase. A second click
				// within the window resets the data and reloads scene 0.
				SaveLoadManager.Instance.SaveData(false);
				ResetStates();
				stateErase = true;
				confirmErase.GetComponent<Renderer>().enabled = true;
				AudioManager.Instance.PlayStrongClick();
			}
			else
			{
				AudioManager.Instance.PlayStrongClick();
				SaveLoadManager.Instance.ResetData();
				Application.LoadLevel(0);
			}
		}
	}
	
	void QuitApplication()
	{
		// Quit is ignored while the final page is appearing or shown.
		if (FinalPage.Instance.appear == false && FinalPage.Instance.progressAppear == 0)
		{
			if (stateQuit == false)
			{
				ResetStates();
				stateQuit = true;
				AudioManager.Instance.PlayStrongClick();
				confirmQuit.GetComponent<Renderer>().enabled = true;
			}
			else
			{
				AudioManager.Instance.PlayStrongClick();
				// The second click within the window calls SaveData(true).
				SaveLoadManager.Instance.SaveData(true);
			}
		}
	}

	void OpenOptions()
	{
		if (FinalPage.Instance.appear == false && FinalPage.Instance.progressAppear == 0)
		{
			AudioManager.Instance.PlayStrongClick();
			inOptions = true;
			ResetStates();
			containerGeneral.SetActive(false);
			containerOptions.SetActive(true);
		}
	}

	void CloseOptions()
	{
		inOptions = false;
		ResetStates();
		containerOptions.SetActive(false);
		containerGeneral.SetActive(true);
	}
	
	/// <summary>
	/// Arming one action calls this first, so at most one confirmation is armed at a time.
	/// </summary>
	void ResetStates()
	{
		stateQuit = false;
		stateErase = false;
		counterQuit = 3;
		counterErase = 3;
		
		confirmQuit.GetComponent<Renderer>().enabled = false;
		confirmErase.GetComponent<Renderer>().enabled = false;
	}
	
	//---------------
	
	void Start () {
		
		StartCoroutine(InitHide());
	}
	
	IEnumerator InitHide()
	{
		// Waits 0.1 s before hiding the containers and disarming both confirmations.
		yield return new WaitForSeconds(0.1f);
		isDisplayed = false;
		container.SetActive(isDisplayed);
		containerGeneral.SetActive(isDisplayed);
		containerOptions.SetActive(isDisplayed);
		ResetStates();
	}
	
	// Update is called once per frame
	void Update () {

		if (prevMouseX != Input.mousePosition.x ||
			prevMouseY != Input.mousePosition.y)
		{
			compteurRestart = 0;
			prevMouseX = Input.mousePosition.x;
			prevMouseY = Input.mousePosition.y;
		}
		else
		{
			compteurRestart += Time.deltaTime;
			// 600 s is ten minutes of a still mouse. Autorestart happens whether or not the menu
			// is shown.
			if (compteurRestart > 600 && autoRestart)
			{
				SaveLoadManager.Instance.ResetData();
				Application.LoadLevel(0);
			}
		}

		//---

		if (isDisplayed)
		{
			// The countdowns run only while the menu is displayed. Hiding it calls ResetStates
			// anyway.
			if (stateQuit)
			{
				counterQuit -= Time.deltaTime;
				
				if (counterQuit <= 0)
				{
					stateQuit = false;
					counterQuit = 3;
					confirmQuit.GetComponent<Renderer>().enabled = false;
				}
			}
			if (stateErase)
			{
				counterErase -= Time.deltaTime;
				
				if (counterErase <= 0)
				{
					stateErase = false;
					counterErase = 3;
					confirmErase.GetComponent<Renderer>().enabled = false;
				}
			}
		}
		
		// Escape is ignored until the intro finishes, while anything is selected, or while the
		// final page or final message is active.
		if (Input.GetKeyDown(KeyCode.Escape)
		    && MenuIntro.Instance.gameReady
		    && !SaveLoadManager.Instance.IsSomethingSelected()
		    && FinalPage.Instance.appear == false
		    && FinalMessage.Instance.isSelected == false
		    )
		{
			AudioManager.Instance.PlayOpenMenu();
			if (!inOptions)
			{
				isDisplayed = !isDisplayed;
				
				//hover reset
				foreach (CustomInterface element in GetComponentsInChildren<CustomInterface>())
				{
					element.SetValueHovered(0);
					element.CheckHover();
				}
				// Called even when opening, so the menu always opens on the general page.
				CloseOptions ();
				
				containerGeneral.SetActive(isDisplayed);
				container.SetActive(isDisplayed);
				ResetStates();
			}
			else
			{
				// In options, Escape returns to the general page and keeps the menu open.
				CloseOptions();
			}
			
		}
	}
}
