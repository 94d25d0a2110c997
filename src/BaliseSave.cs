/*
 * Holds one saved preset as a UI entry with a name label and two buttons. SetValues copies a live
 * preset in, GetCode writes it as 27 comma-separated fields, and InitFromCode reads that text
 * back. The go button hands myValues to BalisesSaveManager.ApplyValues, and the delete button
 * removes the entry from the manager's list and destroys it. Both button actions do nothing while
 * OutilScreen reports invisible or World.stuffSelected is set.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
public class BaliseSave : MonoBehaviour {

	/// <summary>
	/// Filled field by field, either from another preset in SetValues or from parsed text in
	/// InitFromCode; GetCode and GoValues read it.
	/// </summary>
	public BalisesSaveManager.BaliseValues myValues;

	
	Vector3 posOnGround;

	GameObject titleContainer;

	float hauteurY;




	float finalHauteurY = 5f;



	string myFinalTitle = "okoktest";

	public Text title;
	public CustomButtonClick buttonGo;
	public CustomButtonClick buttonDelete;

	float baseSize;

	bool everythingReady;


	void Awake () {
		buttonDelete.OnClicked += GoDestroy;
		buttonGo.OnClicked += GoValues;
	}

	/// <summary>
	/// Shows or hides both buttons and the label together; the entry's own GameObject stays active.
	/// </summary>
	public void Show(bool show){
		buttonDelete.Show(show);
		buttonGo.Show(show);
		title.enabled = show;
	}
	
	public void Init(BalisesSaveManager.BaliseValues reference,string theName) {		
		SetValues(reference,theName);
		// Visibility follows the CustomToggleGroup on the manager, so a new entry matches whether
		// the list is currently shown.
		Show(BalisesSaveManager.Instance.GetComponent<CustomToggleGroup>().isActive);
	}

	/// <summary>
	/// Fields are read by fixed index in the exact order GetCode writes them; any change must be
	/// mirrored there. Fewer than 27 entries throws; numbers use the invariant culture both ways.
	/// </summary>
	public void InitFromCode(string [] code){
		myValues.posOnMapX = float.Parse(code[0], CultureInfo.InvariantCulture);
		myValues.posOnMapY = float.Parse(code[1], CultureInfo.InvariantCulture);
		myValues.rotationMap = float.Parse(code[2], CultureInfo.InvariantCulture);
		myValues.zoom = float.Parse(code[3], CultureInfo.InvariantCulture);

		myValues.freq1 = float.Parse(code[4], CultureInfo.InvariantCulture);
		myValues.freq2 = float.Parse(code[5], CultureInfo.InvariantCulture);
		myValues.heightsA = float.Parse(code[6], CultureInfo.InvariantCulture);
		myValues.heightsB = float.Parse(code[7], CultureInfo.InvariantCulture);

		myValues.swirlsOrientation = float.Parse(code[8], CultureInfo.InvariantCulture);
		myValues.swirlsStrength = float.Parse(code[9], CultureInfo.InvariantCulture);
		myValues.wavesPos = float.Parse(code[10], CultureInfo.InvariantCulture);

		myValues.knobA = float.Parse(code[11], CultureInfo.InvariantCulture);

		myValues.knobB = float.Parse(code[12], CultureInfo.InvariantCulture);

		myValues.knobAB = float.Parse(code[13], CultureInfo.InvariantCulture);
		myValues.indexNode1 = int.Parse(code[14]);
		myValues.indexNode2 = int.Parse(code[15]);
		myValues.indexNode3 = int.Parse(code[16]);

		myValues.autoSwirls = float.Parse(code[17], CultureInfo.InvariantCulture);
		myValues.autoWaves = float.Parse(code[18], CultureInfo.InvariantCulture);
		// The name is stored escaped, so a ',' or ';' in it splits neither the preset nor the list.
		myValues.myName = System.Uri.UnescapeDataString(code[19]);
		myValues.sensSwirls = float.Parse(code[20], CultureInfo.InvariantCulture);
		myValues.sensWaves = float.Parse(code[21], CultureInfo.InvariantCulture);
		myValues.doTopView =  int.Parse(code[22]);
		myValues.doClouds =  int.Parse(code[23]);
		myValues.sensSun = float.Parse(code[24], CultureInfo.InvariantCulture);
		myValues.doVoxel =  int.Parse(code[25]);
		myValues.finalActiv = int.Parse(code[26]);
	

		// InitFromCode fills myValues without calling SetValues, so the label has to be set here
		// separately.
		title.text = myValues.myName;
		Show(BalisesSaveManager.Instance.GetComponent<CustomToggleGroup>().isActive);
	}

	public string GetCode(){
		// Fields are joined with ',' and the last has no trailing comma, so splitting on ','
		// yields exactly 27 entries, matching the indices InitFromCode reads.
		string code = string.Empty;

		code += myValues.posOnMapX.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.posOnMapY.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.rotationMap.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.zoom.ToString(CultureInfo.InvariantCulture)+",";
		
		code += myValues.freq1.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.freq2.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.heightsA.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.heightsB.ToString(CultureInfo.InvariantCulture)+",";
		
		code += myValues.swirlsOrientation.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.swirlsStrength.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.wavesPos.ToString(CultureInfo.InvariantCulture)+",";

		code += myValues.knobA.ToString(CultureInfo.InvariantCulture)+",";
		
		code += myValues.knobB.ToString(CultureInfo.InvariantCulture)+",";
		
		code += myValues.knobAB.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.indexNode1.ToString()+",";
		code += myValues.indexNode2.ToString()+",";
		code += myValues.indexNode3.ToString()+",";
		
		code += myValues.autoSwirls.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.autoWaves.ToString(CultureInfo.InvariantCulture)+",";
		// EscapeDataString turns a name such as "a,b;c" into "a%2Cb%3Bc", which holds neither
		// separator.
		code += System.Uri.EscapeDataString(myValues.myName)+",";
		code += myValues.sensSwirls.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.sensWaves.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.doTopView.ToString()+",";
		code += myValues.doClouds.ToString()+",";
		code += myValues.sensSun.ToString(CultureInfo.InvariantCulture)+",";
		code += myValues.doVoxel.ToString()+",";
		code += myValues.finalActiv.ToString();
		return code;
	}

	/// <summary>
	/// Copies every field one by one; myName and the label come from theName, not from reference.
	/// </summary>
	public void SetValues(BalisesSaveManager.BaliseValues reference,string theName) {
		myValues.posOnMapX = reference.posOnMapX;
		myValues.posOnMapY = reference.posOnMapY;
		myValues.rotationMap = reference.rotationMap;
		myValues.zoom = reference.zoom;
		
		myValues.freq1 = reference.freq1;
		myValues.freq2 = reference.freq2;
		myValues.heightsA = reference.heightsA;
		myValues.heightsB = reference.heightsB;
		
		myValues.swirlsOrientation = reference.swirlsOrientation;
		myValues.swirlsStrength = reference.swirlsStrength;
		myValues.wavesPos = reference.wavesPos;
		
		myValues.knobA = reference.knobA;
		
		myValues.knobB = reference.knobB;
		
		myValues.knobAB = reference.knobAB;
		myValues.indexNode1 = reference.indexNode1;
		myValues.indexNode2 = reference.indexNode2;
		myValues.indexNode3 = reference.indexNode3;
		
		myValues.autoSwirls = reference.autoSwirls;
		myValues.autoWaves = reference.autoWaves;
		myValues.doTopView = reference.doTopView;
		myValues.doClouds = reference.doClouds;
		myValues.sensSun = reference.sensSun;
		myValues.doVoxel = reference.doVoxel;
		myValues.finalActiv = reference.finalActiv;
		
		myValues.myName = theName;
		title.text = theName;
		
		myValues.sensSwirls = reference.sensSwirls;
		myValues.sensWaves = reference.sensWaves;
	}





	public void GoDestroy(){
		if( OutilScreen.Instance.IsInvisible() || World.Instance.stuffSelected){
			return;
		}
		// Removing the entry from listBalises before Destroy keeps the manager's list free of
		// destroyed entries.
		BalisesSaveManager.Instance.listBalises.Remove(gameObject);
		AudioManager.Instance.PlayToggleSound();
		Destroy(gameObject);
	}


	public void GoValues(){
		if(OutilScreen.Instance.IsInvisible() || World.Instance.stuffSelected){
			return;
		}
		BalisesSaveManager.Instance.ApplyValues(myValues);
		AudioManager.Instance.PlayToggleSound();
		// After applying, a title equal to this exact, case-sensitive literal also calls
		// World.LaunchFISHBONES.
		if(title.text == "FISHBONES"){
			World.Instance.LaunchFISHBONES();
		}
	}
}
