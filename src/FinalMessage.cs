/*
 * Shows one of three text messages in a fading overlay when the matching button is clicked, and
 * records which have been read. The read flags are stored in PlayerPrefs under "AlreadyRead" as a
 * comma string such as "1,0,1". UpdateTrioEnd recolours the buttons from these flags and unlocks
 * the final-page button once all three are read. A click closes the overlay only after it has
 * fully faded in.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinalMessage : MonoBehaviour {
	public static FinalMessage Instance;
	public float alphaMessage;
	public bool isSelected;
	public Text textMessage;
	public Image backgroundMessage;
	public CustomButtonClick buttonGoFinalPage;
	/// <summary>
	/// Four messages are built, but the trio buttons and the saved flags cover only indices 0 to 2.
	/// </summary>
	private string[] messages = new string[4];
	private bool[] alreadyRead = new bool[4];
	public GameObject[] buttonTrio = new GameObject[3];

	void Awake () {
		Instance = this;
	}

	void Start(){
		messages[0] = string.Empty;
		messages[0]+="Percival Harrison Fawcett:";
		messages[0]+="\n\n\n";
		messages[0]+="I was in quest for a place of wonders which I knew was waiting for me somewhere. I wanted to become a greater man among my peers, who never stopped mocking my dream.";
		messages[0]+="\n\n";
		messages[0]+="I had to go beyond the known world in order to discover it. It took me to leave my previous life behind me, but I was finally able to lay my eyes on the object of my obsessions.";
		messages[0]+="\n\n";
		messages[0]+="I was too foolish, and illuminated, to realise I was only searching for myself.";
		
		messages[1] = string.Empty;
		messages[1]+="Raleigh Rimmel:";
		messages[1]+="\n\n\n";
		messages[1]+="Extravagant people have always worried me. Poets, dreamers, and drinkers should keep their thoughts outside the regular world. But the lands beyond were their place of choice.";
		messages[1]+="\n\n";
		messages[1]+="I witnessed how the obsessions of my peers made them lose their senses, and lead them to madness. They were no more than passionate animals, and I was the only source of reason.";
		messages[1]+="\n\n";
		messages[1]+="In the end I really was the most obsessed, struggling to keep composure in front of a singular world, fighting to conserve a sane humanity in a place where no human or sanity belonged.";
		
		messages[2] = string.Empty;
		messages[2]+="Jack Fawcett:";
		messages[2]+="\n\n\n";
		messages[2]+="I've lived in the shadow of greater men throughout my whole life, a life dedicated to following the dreams of others. Walking in the footsteps of my father, I tended to approach his genius but never truly reached it.";
		messages[2]+="\n\n";
		messages[2]+="I had to prove myself to go up in the esteem of my elders. I wasn’t the great explorer who discovered a new world, but the tools I've built offered me a hold over space, time and all matter, allowing mem to ascend as a God.";
		messages[2]+="\n\n";
		messages[2]+="Realising that there was no one left to impress, I abandoned the terrifying machine, and myself with it.";
		
		messages[3] = string.Empty;
		messages[3]+="Baak:";
		messages[3]+="\n\n\n";
		messages[3]+="I have been stuck in this world for more than one thousand years, but I’m not sure how much time has passed on the outside. Maybe just a few seconds, maybe the world has already reached its end.";
		messages[3]+="\n\n";
		messages[3]+="Trying to find a way to escape, I studied everything that I could in this world, but most of it was just magic in my eyes. I lacked complex knowledge only people from the future would be able to provide.";
		messages[3]+="\n\n";
		messages[3]+="I've called into the void for centuries. Finally, one day, someone finally responded, and I guided them to this place, whispering wonders in their sleep. I continued to ferment their obsessions, with great hope it would lead me to salvation.";
		messages[3]+="\n\n";
		messages[3]+="I was wrong.";

		buttonGoFinalPage.OnClicked += OpenFinalPage;
		for(int i=0;i<3;i++){
			// Copies i so each lambda captures its own index. Capturing the loop variable would
			// give every handler the value 3 after the loop ends.
			int index = i;
			buttonTrio[i].GetComponent<CustomButtonClick>().OnClicked += () => AfficheMessage(index);
		}

		// Defaults to "0,0,0" and writes the value back so the key exists. Splitting on ',' and
		// comparing each part with "1" turns "1,0,1" into true, false, true.
		string prefsAlreadyRead = PlayerPrefs.GetString("AlreadyRead","0,0,0");
		PlayerPrefs.SetString("AlreadyRead",prefsAlreadyRead);
		string[] alreadyReadStrings = prefsAlreadyRead.Split(",".ToCharArray()[0]);
		for(int i=0;i<3;i++){
			alreadyRead[i] = alreadyReadStrings[i]=="1";
		}
		UpdateTrioEnd();
	}

	public void SaveData(){
		string newString = string.Empty;
		for(int i=0;i<3;i++){
			// Rebuilds the same format, for example true, false, true gives "1,0,1".
			newString += alreadyRead[i] ? "1" : "0";
			if(i<2)
				newString+=",";
		}
		PlayerPrefs.SetString("AlreadyRead",newString);
	}

	public void UpdateTrioEnd(){
		int countRead = 0;
		for(int i=0;i<3;i++){
			// Read buttons get a circle and colour index 1, and unread buttons get no circle and
			// colour index 2.
			buttonTrio[i].GetComponent<Renderer>().material.SetInt("_DrawCircle", alreadyRead[i] ? 1 : 0);
			buttonTrio[i].GetComponent<Renderer>().material.SetInt("_IndexColorIn", alreadyRead[i] ? 1 : 2);
			buttonTrio[i].GetComponent<Renderer>().material.SetInt("_IndexColorInHover", alreadyRead[i] ? 1 : 2);
			if(alreadyRead[i]){
				countRead+=1;
			}
		}
		// Nothing here clears canUse, so once unlocked the final-page button stays usable.
		if(countRead==3){
			UnlockFinalPage();
		}
	}

	private void UnlockFinalPage(){
		buttonGoFinalPage.canUse = true;
	}

	private void OpenFinalPage(){
		FinalPage.Instance.Appear();
		buttonGoFinalPage.isHovered = false;
	}

	void Update () {
		// The exact comparison with 1 works because Clamp01 pins the alpha at 1.
		if(isSelected && alphaMessage == 1 && Input.GetMouseButtonDown(0)){
			HideMessage();
		}
		// Fades over 2 seconds in either direction: at a deltaTime of 0.02 the alpha moves 0.01
		// per frame, or 100 frames.
		alphaMessage += (isSelected ? 1 : -1 ) * Time.deltaTime / 2f;
		alphaMessage = Mathf.Clamp01(alphaMessage);
		textMessage.color = new Color(1,1,1,alphaMessage);
		// The backdrop tops out at 0.95 alpha, so the scene stays faintly visible.
		backgroundMessage.color = new Color(0,0,0,alphaMessage*0.95f);
	}
	public void AfficheMessage(int index){
		// Ignored while a message is open, so a second button click cannot swap the text
		// mid-display.
		if(!isSelected){
			isSelected = true;
			World.Instance.myMover.ForceResetMiddle();
			// Marks the message as read in memory only. PlayerPrefs changes only when SaveData is
			// called.
			alreadyRead[index] = true;
			UpdateTrioEnd();
			textMessage.text = messages[index];
		}
	}

	/// <summary>
	/// Only clears the flag, and Update then fades the overlay out.
	/// </summary>
	public void HideMessage(){
		if(isSelected){
			isSelected = false;
		}
	}
}
