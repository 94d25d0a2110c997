/*
 * Keeps the list of map markers and drives their selection and editing. Each Update drops markers
 * flagged toDie. It then handles Return while a marker's fields are being edited, or on Space
 * edits the nearest nearby marker or creates one at the pointer. Last it rebuilds balisesNear and
 * the flags that Balise reads for its look. Edit mode shows the input fields and hides the marker
 * list, and on exit the list's earlier visibility comes back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
public class BalisesManager : MonoBehaviour {

	public static BalisesManager Instance;

	public List<Balise> balises = new List<Balise>();

	public bool inEditTagMode;

	public Balise currentBalise;


	public GameObject prefabBalise;

	public InputField inputTitle;
	public InputField inputDescription;

	public Text coordinatesField;

	public GameObject baliseElements;

	public bool baliseSelected;



	public RectTransform contentListBalises;
	public GameObject prefabToggleBalise;


	public ToggleGroup listBalisesToggleGroup;


	List<GameObject> listTogglesBalises = new List<GameObject>();

	bool listBalisesIsShown;


	public Button messageShowTagsList;

	/// <summary>
	/// Markers within 0.3 of the pointer, nearest first, rebuilt every frame; index 0 is the one
	/// Space edits, and Balise uses the index for stacking and for the overflow label.
	/// </summary>
	public List<Balise> balisesNear = new List<Balise>();

	// Use this for initialization
	
	void Awake () {
		Instance = this;
	}

	void Start () {
		ShowInputFields(false);
		
	}
	void GenerateListTogglesBalises(){
		Debug.Log("GenerateListTogglesBalises");
		// Old toggles are destroyed through a copied array before the list is cleared; then one
		// toggle is built for each marker not flagged toDie.
		GameObject [] toDestroy = listTogglesBalises.ToArray();
		foreach(GameObject go in toDestroy){
			Destroy(go);
		}
		listTogglesBalises.Clear();

		Balise [] baliseToShow = balises.Where(ba=>!ba.toDie).ToArray();

		for (int i = 0; i < baliseToShow.Length; i++) {

			GameObject generatedToggle = Instantiate(prefabToggleBalise);
			generatedToggle.transform.SetParent(contentListBalises.gameObject.transform);


			RectTransform rect = generatedToggle.GetComponent<RectTransform>();
			// Rows stack 20 units apart from -110, e.g. the third toggle (i = 2) sits at y = -150.
			rect.localPosition = new Vector3(10f, -110 - 20 * i, 0f);
			rect.localScale = Vector3.one;
			

			generatedToggle.GetComponentInChildren<Text>().text = baliseToShow[i].myTitle;
			generatedToggle.GetComponent<Toggle>().group = listBalisesToggleGroup;

			generatedToggle.GetComponent<ToggleBalise>().myBalise = baliseToShow[i];
			generatedToggle.GetComponent<Toggle>().isOn = false;

			listTogglesBalises.Add(generatedToggle);
			Debug.Log("GenerateListTogglesBalises");
		}
		contentListBalises.sizeDelta = new Vector2(183,20+20 * (balises.Count));
	}
	
	// Update is called once per frame
	void Update () {

		// Pruning first keeps markers flagged toDie out of the ordering and distance checks below.
		balises = balises.Where(bal=>!bal.toDie).ToList();

		Vector3 posPointeur = World.Instance.posPoint;
		
		if(inEditTagMode){
			if(Input.GetKeyDown(KeyCode.Return) && inputTitle.isActiveAndEnabled){
				// A title made only of spaces counts as empty: Return then leaves edit mode, which
				// also deletes the marker.
				if(inputTitle.text.Replace(" ",string.Empty) != string.Empty){
					inputDescription.ActivateInputField();
				}else{
					ExitEditTagMode();
				}

			}

		}else{
			// On Space, the nearest marker within 0.3 of the pointer is edited; with none that
			// close, a new marker is created at the pointer and enters edit mode.
			if(Input.GetKeyDown(KeyCode.Space) && !ConnectTwitter.Instance.IsMenuTwitterOpen()){
				if(CheckSelectionBalise() != null){
					EnterEditTagMode(CheckSelectionBalise());
				}else{
					float distLim =0.0875f/World.Instance.zoomWorld;
					List <Balise> baliseThere = balises.Where(balis => Vector3.Distance(balis.gameObject.transform.position,World.Instance.pointeur.transform.position) <= distLim).ToList();
					Debug.Log(distLim);
						if(baliseThere.Count > -1){
							
						GameObject bal = Instantiate(prefabBalise,posPointeur,Quaternion.identity);
							
						bal.GetComponent<Balise>().Init(MyHelper.GetPosOnTextureFrom3DPoint(posPointeur));
							
						EnterEditTagMode(bal.GetComponent<Balise>());
						balises.Add(bal.GetComponent<Balise>());
							
					}
				}
		}
		}

		UpdateWhichClosestBalise();
	}



	void UpdateWhichClosestBalise(){
		foreach(Balise b in balises){
			b.isFocused = (b == currentBalise && baliseSelected);
		}

		Balise [] balisesOrdered = balises.OrderBy(bal=>Vector3.Distance(bal.gameObject.transform.position,World.Instance.pointeur.transform.position)).ToArray();


		List<Balise> nearClose = new List<Balise>();
		if(balisesOrdered.Length > 0){
			foreach(Balise b in balises){
				b.isClosestToPointeur = (b == balisesOrdered[0]);

				// Every marker closer than 0.3 joins balisesNear; with no markers the list ends up
				// empty.
				if(Vector3.Distance(b.gameObject.transform.position,World.Instance.pointeur.transform.position) < 0.3f){
					nearClose.Add(b);
				}
			}
		}

		nearClose = nearClose.OrderBy(balis=>Vector3.Distance(balis.gameObject.transform.position,World.Instance.pointeur.transform.position)).ToList();
		balisesNear = nearClose;

	}

	Balise CheckSelectionBalise(){
		// Returns the nearest marker within 0.3 of the pointer as of the last
		// UpdateWhichClosestBalise, or null when there is none.
		Balise balise = null;

		if(balisesNear.Count > 0){
			balise = balisesNear[0];
		}

		return balise;
	}

	bool TooManyBalisesInTheArea(){

		int numberClose = 0;

		// The radius shrinks with zoom, e.g. 0.025 at zoom 1 and 0.0125 at zoom 2; three or more
		// markers inside it count as too many.
		float distLim = 0.025f/World.Instance.zoomWorld;

		for (int i = 0; i < balises.Count; i++) {
			if(Vector3.Distance(World.Instance.pointeur.transform.position,balises[i].gameObject.transform.position) < distLim){
				numberClose ++;
			}
		}

		return numberClose > 2;

	}

	Balise GetClosestBalise(List<Balise> lesBalises){
		// A linear scan; it returns null for an empty list or when every marker lies 9999 or more
		// away.
		float lastDist = 9999;
		Balise closestBalise = null;
		for (int i = 0; i < lesBalises.Count; i++) {
			if(Vector3.Distance(World.Instance.pointeur.transform.position,lesBalises[i].gameObject.transform.position) < lastDist){
				lastDist = Vector3.Distance(World.Instance.pointeur.transform.position,lesBalises[i].gameObject.transform.position);
				closestBalise = lesBalises[i];
			}
		}

		return closestBalise;
	}

	bool previousAfficheBalisesListState;
	void EnterEditTagMode(Balise theBalise){
		// The list's visibility is saved here and restored by ExitEditTagMode and DeleteTag.
		previousAfficheBalisesListState = listBalisesIsShown;
		ShowListBalises(false);
		messageShowTagsList.gameObject.SetActive(false);

		ConnectTwitter.Instance.AfficheButtonOpenTwitterMenu(false);


		inputTitle.text = theBalise.myTitle;
		inputDescription.text = theBalise.myDescription;

		// Texture coordinates are shown times 1000 and rounded to two decimals, e.g. (0.25, 0.5)
		// shows as "[250 ; 500]".
		string coordTxt = "["+System.Math.Round(theBalise.GetPosOnTexture().x*1000,2)+" ; "+System.Math.Round(theBalise.GetPosOnTexture().y*1000,2)+"]";
		coordinatesField.text = coordTxt;

		currentBalise = theBalise;
		baliseSelected = true;

		inEditTagMode = true;

		ShowInputFields(true);
		Cursor.visible = true;

		// The title field gets focus only when it is blank, so a new marker can be named straight
		// away.
		if(inputTitle.text.Replace(" ",string.Empty) == string.Empty){
			inputTitle.ActivateInputField();
		}

	}

	public void ExitEditTagMode(){
		ConnectTwitter.Instance.AfficheButtonOpenTwitterMenu(true);
		if(currentBalise != null){
			// A marker left with a blank title is removed and destroyed on exit; a named one
			// stays.
			if(currentBalise.myTitle.Replace(" ",string.Empty) == string.Empty){
				balises.Remove(currentBalise);
				currentBalise.GoDestroy();
			}
		}
		inEditTagMode = false;
		currentBalise = null;
		baliseSelected = false;

		ShowInputFields(false);


		messageShowTagsList.gameObject.SetActive(true);
		ShowListBalises(previousAfficheBalisesListState);


	}

	public void DeleteTag(){
		ConnectTwitter.Instance.AfficheButtonOpenTwitterMenu(true);
		if(currentBalise != null){
			// The marker is not removed from balises here; GoDestroy sets toDie, and the next
			// Update's filter drops it.
			currentBalise.GoDestroy();
		}
		inEditTagMode = false;
		currentBalise = null;
		baliseSelected = false;
		
		ShowInputFields(false);


		messageShowTagsList.gameObject.SetActive(true);
		ShowListBalises(previousAfficheBalisesListState);
	}


	void ShowInputFields(bool show){
		baliseElements.SetActive(show);
	}

	public void UpdateTitle(string newText){
		if(currentBalise != null){
			currentBalise.UpdateTitle(newText);
		}
	}
	public void UpdateDescription(string newText){
		if(currentBalise != null){
			currentBalise.UpdateDescription(newText);
		}
	}

	public void ShowListBalises(bool show){
		listBalisesIsShown = show;
		listBalisesToggleGroup.gameObject.SetActive(show);
		// Toggles are rebuilt only when the list is shown, so it reflects the current markers and
		// titles.
		if(show){
			GenerateListTogglesBalises();
		}

		messageShowTagsList.gameObject.GetComponentInChildren<Text>().text = show ? "Hide tags list" : "Show tags list";



	}

	public void InvertShowTagList(){
		listBalisesIsShown = !listBalisesIsShown;
		ShowListBalises(listBalisesIsShown);
	}
}
