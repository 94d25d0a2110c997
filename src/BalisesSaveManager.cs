/*
 * Saves and restores snapshots of the scene's control settings, called balises, and keeps them in
 * PlayerPrefs under the key "codeBalises". Each frame Update reads the live controls into
 * currentValues, and creating a balise hands that snapshot to a new BaliseSave prefab instance.
 * Saving joins every instance's code with ';', and Start splits the stored string back into codes
 * that rebuild the instances. ApplyValues pushes a BaliseValues back into World, PanelColors and
 * FinalPanel, then starts a short glitch effect that Update fades out.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BalisesSaveManager : MonoBehaviour {

	/// <summary>
	/// Singleton handle assigned in Awake, so other scripts can reach this manager only after it
	/// has awoken.
	/// </summary>
	public static BalisesSaveManager Instance;

	/// <summary>
	/// Snapshot of every control this manager reads or writes; toggles are stored as 1 or 0, and
	/// the auto fields use 0 to mean off.
	/// </summary>
	[System.Serializable]
	public class BaliseValues {
		public float posOnMapX;
		public float posOnMapY;
		public float freq1;
		public float freq2;
		public float zoom;
		public float knobA;
		public float knobB;
		public float knobAB;
		public float wavesPos;
		public int indexNode1;
		public int indexNode2;
		public int indexNode3;
		public float swirlsOrientation;
		public float swirlsStrength;
		public float heightsA;
		public float heightsB;
		public float rotationMap;
		public float autoSwirls;
		public float autoWaves;
		public string myName;
		public float sensSwirls;
		public float sensWaves;
		public float sensSun;
		public int doTopView;
		public int doClouds;
		public int doVoxel;
		public int finalActiv;
		/// <summary>
		/// Copies every field from reference except myName, so the target keeps its own name.
		/// </summary>
		public void SetValues(BaliseValues reference) {
			this.posOnMapX = reference.posOnMapX;
			this.posOnMapY = reference.posOnMapY ;
			this.rotationMap = reference.rotationMap ;
			this.zoom = reference.zoom;
			this.freq1 = reference.freq1 ;
			this.freq2 = reference.freq2;
			this.heightsA = reference.heightsA;
			this.heightsB = reference.heightsB;
			this.swirlsOrientation = reference.swirlsOrientation;
			this.swirlsStrength = reference.swirlsStrength;
			this.wavesPos = reference.wavesPos;
			this.knobA = reference.knobA;
			this.knobB = reference.knobB;
			this.knobAB = reference.knobAB;
			this.indexNode1 = reference.indexNode1;
			this.indexNode2 = reference.indexNode2;
			this.indexNode3 = reference.indexNode3;
			this.autoSwirls = reference.autoSwirls;
			this.autoWaves = reference.autoWaves;
			this.sensSwirls = reference.sensSwirls;
			this.sensWaves = reference.sensWaves;
			this.sensSun = reference.sensSun;
			this.doTopView = reference.doTopView;
			this.doClouds = reference.doClouds;
			this.doVoxel = reference.doVoxel;
			this.finalActiv = reference.finalActiv;
		}
	}

	/// <summary>
	/// Refreshed from the live controls on each Update, and new balises are built from it.
	/// </summary>
	public BaliseValues currentValues;
	public BaliseValues nextValues;

	public GameObject prefabBaliseSave;
	/// <summary>
	/// Balise objects in creation order; that order drives both the saved string and the vertical
	/// layout in UpdatePositionButtons.
	/// </summary>
	public List<GameObject> listBalises = new List<GameObject>();

	/// <summary>
	/// Glitch timer: ApplyValues sets it to 1 and Update drains it to 0 over 0.3 seconds.
	/// </summary>
	private float progressTransition;
	public AnimationCurve curveGlitch;


	public CustomButtonClick addButton;

	public Text titleNewBalise;
	public InputField inputFieldTitle;

	public PanelOpacity panelOpa;

	public CustomToggleGroup myToggleGroup;

	void Awake() {

		Instance = this;
		// Clicking the add button runs CreateNewBalise.
		addButton.OnClicked += CreateNewBalise;

	}
	void Start() {
		LoadBalisesFromCode();
	}

	/// <summary>
	/// Clears only the stored string; objects already in listBalises remain, and the next
	/// SaveCodeBalises writes them back.
	/// </summary>
	public void ResetCodeBalises() {
		PlayerPrefs.SetString("codeBalises",string.Empty);
	}

	private void LoadBalisesFromCode() {
		// An empty or missing key splits into a single empty piece, which the check below skips,
		// so no balise is created.
		string balisesCode = PlayerPrefs.GetString("codeBalises", string.Empty);
		string[] balisesCodeToPieces = balisesCode.Split(';');
		foreach(string s in balisesCodeToPieces) {
			if (s != string.Empty) {
				this.CreateBaliseFromCode(s);
			}
		}
	}

	/// <summary>
	/// Joins each balise's GetCode with ';' and drops the trailing separator: codes "a" and "b"
	/// build "a;b;" and store "a;b". With no balises an empty string is stored.
	/// </summary>
	public void SaveCodeBalises() {
		string balisesCode = string.Empty;
		foreach(GameObject g in listBalises) {
			string codeBalise = g.GetComponent<BaliseSave>().GetCode();
			balisesCode += codeBalise + ";";
		}
		if (balisesCode.Length > 0)
			balisesCode = balisesCode.Substring(0,balisesCode.Length-1);
		PlayerPrefs.SetString("codeBalises",balisesCode);
	}

	/// <summary>
	/// Reads the World, PanelColors and FinalPanel controls into currentValues; Update calls this
	/// every frame.
	/// </summary>
	public void GetCurrentValues(){
		currentValues.posOnMapX = World.Instance.showNormPosInWorld.x;
		currentValues.posOnMapY = World.Instance.showNormPosInWorld.y;
		currentValues.rotationMap = World.Instance.myRotor.progress;
		currentValues.zoom = World.Instance.mySliderZoom.progress;
		currentValues.freq1 = World.Instance.sliderFreq1.progress;
		currentValues.freq2 = World.Instance.sliderFreq2.progress;
		currentValues.heightsA = World.Instance.squareHeights.valuesXY.x;
		currentValues.heightsB = World.Instance.squareHeights.valuesXY.y;
		currentValues.swirlsOrientation = World.Instance.rotorSwirlsOrientation.progress;
		currentValues.swirlsStrength = World.Instance.mySliderForceSwirls.currentValue;
		currentValues.wavesPos = World.Instance.wavesPos.progress;

		currentValues.knobA = World.Instance.knobA.progress;
		currentValues.knobB = World.Instance.knobB.progress;
		currentValues.knobAB = World.Instance.knobAB.progress;
		currentValues.indexNode1 = PanelColors.Instance.mover1.myInputIndex;
		currentValues.indexNode2 = PanelColors.Instance.mover2.myInputIndex;
		currentValues.indexNode3 = PanelColors.Instance.mover3.myInputIndex;
		// The auto fields hold the rotor's sensAuto only while its auto toggle is on, and 0
		// otherwise, so ApplyValues can recover on or off from whether the value is zero. A toggle
		// that is on while sensAuto is 0 is therefore saved as off.
		float autosSwirls = 0f;
		if (World.Instance.autoSwirls.currentState) {
			autosSwirls = World.Instance.rotorSwirlsOrientation.sensAuto;
		}
		currentValues.autoSwirls = autosSwirls;
		float autosWaves = 0f;
		if (World.Instance.autoWaves.currentState) {
			autosWaves = World.Instance.wavesPos.sensAuto;
		}
		currentValues.autoWaves = autosWaves;
		// The directions are also kept separately, whatever the toggle state, so they survive
		// while auto is off.
		currentValues.sensSwirls = World.Instance.rotorSwirlsOrientation.sensAuto;
		currentValues.sensWaves = World.Instance.wavesPos.sensAuto;
		// sensSun stays 0 when locker 2 is off; otherwise it takes FinalPanel's light rotation
		// direction.
		currentValues.sensSun = 0f;
		if (FinalPanel.Instance.lockers[2].activator.currentState) {
			currentValues.sensSun = FinalPanel.Instance.sensRotateLight;
		}

		// Each locker state is stored as 1 or 0: locker 1 in doClouds, 3 in doVoxel and 0 in
		// doTopView.
		currentValues.doClouds = FinalPanel.Instance.lockers[1].activator.currentState?1:0;
		currentValues.doVoxel = FinalPanel.Instance.lockers[3].activator.currentState?1:0;
		currentValues.doTopView = FinalPanel.Instance.lockers[0].activator.currentState?1:0;
		currentValues.finalActiv = FinalPanel.Instance.finalActivator.currentState?1:0;
	}

	/// <summary>
	/// Forces every control to the stored values; setting progressTransition to 1 starts the glitch
	/// that Update fades out.
	/// </summary>
	public void ApplyValues(BaliseValues reference) {
		this.progressTransition = 1;
		World.Instance.myMover.ForceResetMiddle();
		World.Instance.currentMotion *= 0f;
		World.Instance.ForcePosOnMap(new Vector2(reference.posOnMapX,reference.posOnMapY));
		World.Instance.myRotor.GoForceValue(reference.rotationMap);
		World.Instance.mySliderZoom.GoForceValue(reference.zoom);
		World.Instance.sliderFreq1.GoForceValue(reference.freq1);
		World.Instance.sliderFreq2.GoForceValue(reference.freq2);
		World.Instance.squareHeights.GoForceValueSquare(reference.heightsA,reference.heightsB);
		World.Instance.rotorSwirlsOrientation.GoForceValue(reference.swirlsOrientation);
		World.Instance.mySliderForceSwirls.GoForceValue(reference.swirlsStrength);
		World.Instance.wavesPos.GoForceValue(reference.wavesPos);

		World.Instance.knobA.GoForceValue(reference.knobA);
		World.Instance.knobB.GoForceValue(reference.knobB);
		World.Instance.knobAB.GoForceValue(reference.knobAB);
		PanelColors.Instance.mover1.GoForceValueNode(reference.indexNode1);
		PanelColors.Instance.mover2.GoForceValueNode(reference.indexNode2);
		PanelColors.Instance.mover3.GoForceValueNode(reference.indexNode3);
		// A nonzero auto value switches the auto toggle on, and previousAuto is set to match.
		World.Instance.autoSwirls.ChangeState(reference.autoSwirls == 0f?false:true);
		World.Instance.autoWaves.ChangeState(reference.autoWaves == 0f?false:true);
		World.Instance.rotorSwirlsOrientation.previousAuto = reference.autoSwirls == 0f?false:true;
		World.Instance.rotorSwirlsOrientation.sensAuto = reference.autoSwirls;
		World.Instance.wavesPos.previousAuto = reference.autoWaves == 0f?false:true;
		World.Instance.wavesPos.sensAuto = reference.autoWaves;
		// These overwrite the sensAuto values set just above with the separately saved directions.
		World.Instance.rotorSwirlsOrientation.sensAuto = reference.sensSwirls;
		World.Instance.wavesPos.sensAuto = reference.sensWaves;

		// A zero sensSun leaves sensRotateLight unchanged and only switches locker 2 off, so the
		// previous direction is kept.
		if (reference.sensSun != 0f)
			FinalPanel.Instance.sensRotateLight = reference.sensSun;
		// Each locker is switched and its effect applied right after: locker 2 with
		// ActivateEffect2, 1 with ActivateEffect1, 3 with ActivateEffect3, 0 with ActivateEffect0,
		// then the final activator with ActivateFinalFeature.
		FinalPanel.Instance.lockers[2].activator.ChangeState(reference.sensSun == 0f?false:true);
		FinalPanel.Instance.ActivateEffect2();
		FinalPanel.Instance.lockers[1].activator.ChangeState(reference.doClouds == 1);
		FinalPanel.Instance.ActivateEffect1();
		FinalPanel.Instance.lockers[3].activator.ChangeState(reference.doVoxel == 1);
		FinalPanel.Instance.ActivateEffect3();
		FinalPanel.Instance.lockers[0].activator.ChangeState(reference.doTopView == 1);
		FinalPanel.Instance.ActivateEffect0();
		FinalPanel.Instance.finalActivator.ChangeState(reference.finalActiv == 1);
		FinalPanel.Instance.ActivateFinalFeature();

		AudioManager.Instance.PlayGlitch();
	}

	/// <summary>
	/// Shows or hides every balise and the add button, and sets the button's collider and canUse so
	/// a hidden button takes no clicks. Any typed title is cleared in both cases.
	/// </summary>
	public void Show(bool isActivate) {
		foreach (GameObject g in listBalises) {
			g.GetComponent<BaliseSave>().Show(isActivate);
		}
		this.addButton.gameObject.GetComponent<Renderer>().enabled = isActivate;
		this.addButton.canUse = isActivate;

		// Thickness is reset from valueThick.x whether the button is being shown or hidden.
		this.addButton.gameObject.GetComponent<Renderer>().material.SetFloat("_Thick",this.addButton.valueThick.x);
		this.addButton.gameObject.GetComponent<BoxCollider>().enabled = isActivate;
		// The first Text under the add button is faded through its material's _MyAlpha.
		this.addButton.GetComponentsInChildren<Text>()[0].material.SetFloat("_MyAlpha",isActivate?1:0);

		this.inputFieldTitle.text = string.Empty;
		this.titleNewBalise.text = string.Empty;
		this.inputFieldTitle.gameObject.SetActive(isActivate);

	}

	public void ApplyValues() {
	}

	/// <summary>
	/// Each frame this refreshes currentValues, advances the glitch timer and pushes the panel
	/// opacity to every child renderer.
	/// </summary>
	void Update() {
		GetCurrentValues();

		if (this.progressTransition > 0f) {
			// Dividing deltaTime by 0.3 empties the timer from 1 in 0.3 seconds; at 60 fps each
			// frame removes about 0.056. Clamp01 then keeps it from going below 0.
			this.progressTransition -= Time.deltaTime/0.3f;
		}
		this.progressTransition = Mathf.Clamp01(this.progressTransition);
		// The curve turns the timer, running from 1 to 0, into the camera glitch amount, so the
		// curve's shape sets the glitch profile.
		CameraUIEffect.Instance.sliderGlitch = this.curveGlitch.Evaluate(this.progressTransition);

		// All child renderers, including the balises, are revisited every frame, so newly created
		// balises pick up the current opacity too.
		foreach(Renderer r in this.GetComponentsInChildren<Renderer>()) {
			r.material.SetFloat("_Opacity",this.panelOpa.opacityPanel);
		}
	}

	#region balise
	/// <summary>
	/// Splits one balise code on ',' and hands the pieces to a new BaliseSave parented under this
	/// manager.
	/// </summary>
	private void CreateBaliseFromCode(string code) {
		string[] myValues = code.Split(',');
		GameObject instantiatedObject = Instantiate(prefabBaliseSave, Vector3.zero, Quaternion.identity);
		instantiatedObject.transform.parent = this.gameObject.transform;
		instantiatedObject.GetComponent<BaliseSave>().InitFromCode(myValues);
		listBalises.Add(instantiatedObject);
	}

	/// <summary>
	/// Runs only when OutilScreen is not invisible and nothing is selected in World. Titles made
	/// only of spaces are ignored, but the fields are cleared anyway.
	/// </summary>
	public void CreateNewBalise() {
		if (!OutilScreen.Instance.IsInvisible()) {
			if (!World.Instance.stuffSelected) {
				string actualTitle = this.titleNewBalise.text;
				if (actualTitle.Replace(" ",string.Empty) != string.Empty) {
					this.CreateNewBaliseWithName(actualTitle);
					myToggleGroup.SetToBottomList();
					AudioManager.Instance.PlayToggleSound();
					// Only the exact, case-sensitive title "FISHBONES" also calls
					// World.LaunchFISHBONES, after the balise is created.
					if (actualTitle == "FISHBONES") {
						World.Instance.LaunchFISHBONES();
					}
				}
				this.titleNewBalise.text = string.Empty;
				this.inputFieldTitle.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Builds a balise from currentValues, which holds the state read in the last Update, under the
	/// given name.
	/// </summary>
	private void CreateNewBaliseWithName(string nameBalise) {
		GameObject instantiatedObject = Instantiate(prefabBaliseSave, Vector3.zero, Quaternion.identity);
		instantiatedObject.transform.parent = this.gameObject.transform;
		instantiatedObject.GetComponent<BaliseSave>().Init(this.currentValues,nameBalise);
		listBalises.Add(instantiatedObject);
	}

	/// <summary>
	/// Stacks the balises 1.2 units apart at x = -3.71, starting at y = -1.2 + decalY and going
	/// down. Rows outside the band from -4.8 to -1.2 are shrunk: for i = 2 and decalY = 0, y = -3.6
	/// and the scale stays 1.
	/// </summary>
	public void UpdatePositionButtons(float decalY) {
		for (int i = 0; i < listBalises.Count; i ++) {
			float yLocal = -1.2f -1.2f * i +decalY;

			listBalises[i].transform.localPosition = new Vector3(-3.71f,yLocal,0f);
			float sca = 1f;
			// Above -1.2 the scale maps from 1 at -1.2 to 0 at 0, and below -4.8 from 1 at -4.8 to
			// 0 at -6. Clamp01 holds rows beyond those edges at 0.
			if (listBalises[i].transform.localPosition.y > -1.2f) {
				sca = MyHelper.Map(listBalises[i].transform.localPosition.y,-1.2f,0f,1f,0f);
			}
			if (listBalises[i].transform.localPosition.y < -4.8f) {
				sca = MyHelper.Map(listBalises[i].transform.localPosition.y,-4.8f,-6f,1f,0f);
			}
			sca = Mathf.Clamp01(sca);
			// The scale is written only when it changes.
			if (listBalises[i].transform.localScale.x != sca) {
				listBalises[i].transform.localScale = Vector3.one * sca;
			}
		}
	}
	#endregion
}
