using UnityEngine;
using UnityEngine.UI;
public class BaliseSave : MonoBehaviour {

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

	public void Show(bool show){
		buttonDelete.Show(show);
		buttonGo.Show(show);
		title.enabled = show;
	}
	
	public void Init(BalisesSaveManager.BaliseValues reference,string theName) {		
		SetValues(reference,theName);
		Show(BalisesSaveManager.Instance.GetComponent<CustomToggleGroup>().isActive);
	}

	/// <summary>
	/// Fields are read by fixed index in the exact order GetCode writes them; any change must be
	/// mirrored there. Fewer than 27 entries throws, and parsing uses the current culture.
	/// </summary>
	public void InitFromCode(string [] code){
		myValues.posOnMapX = float.Parse(code[0]);
		myValues.posOnMapY = float.Parse(code[1]);
		myValues.rotationMap = float.Parse(code[2]);
		myValues.zoom = float.Parse(code[3]);

		myValues.freq1 = float.Parse(code[4]);
		myValues.freq2 = float.Parse(code[5]);
		myValues.heightsA = float.Parse(code[6]);
		myValues.heightsB = float.Parse(code[7]);

		myValues.swirlsOrientation = float.Parse(code[8]);
		myValues.swirlsStrength = float.Parse(code[9]);
		myValues.wavesPos = float.Parse(code[10]);

		myValues.knobA = float.Parse(code[11]);

		myValues.knobB = float.Parse(code[12]);

		myValues.knobAB = float.Parse(code[13]);
		myValues.indexNode1 = int.Parse(code[14]);
		myValues.indexNode2 = int.Parse(code[15]);
		myValues.indexNode3 = int.Parse(code[16]);

		myValues.autoSwirls = float.Parse(code[17]);
		myValues.autoWaves = float.Parse(code[18]);
		// The name is a raw field, so a name containing a comma shifts every later index when read
		// back.
		myValues.myName = code[19];
		myValues.sensSwirls = float.Parse(code[20]);
		myValues.sensWaves = float.Parse(code[21]);
		myValues.doTopView =  int.Parse(code[22]);
		myValues.doClouds =  int.Parse(code[23]);
		myValues.sensSun = float.Parse(code[24]);
		myValues.doVoxel =  int.Parse(code[25]);
		myValues.finalActiv = int.Parse(code[26]);
	

		title.text = myValues.myName;
		Show(BalisesSaveManager.Instance.GetComponent<CustomToggleGroup>().isActive);
	}

	/// <summary>
	/// Produces 27 comma-separated values with no trailing comma, readable back by InitFromCode
	/// after splitting on commas.
	/// </summary>
	public string GetCode(){
		string code = string.Empty;

		code += myValues.posOnMapX.ToString()+",";
		code += myValues.posOnMapY.ToString()+",";
		code += myValues.rotationMap.ToString()+",";
		code += myValues.zoom.ToString()+",";
		
		code += myValues.freq1.ToString()+",";
		code += myValues.freq2.ToString()+",";
		code += myValues.heightsA.ToString()+",";
		code += myValues.heightsB.ToString()+",";
		
		code += myValues.swirlsOrientation.ToString()+",";
		code += myValues.swirlsStrength.ToString()+",";
		code += myValues.wavesPos.ToString()+",";

		code += myValues.knobA.ToString()+",";
		
		code += myValues.knobB.ToString()+",";
		
		code += myValues.knobAB.ToString()+",";
		code += myValues.indexNode1.ToString()+",";
		code += myValues.indexNode2.ToString()+",";
		code += myValues.indexNode3.ToString()+",";
		
		code += myValues.autoSwirls.ToString()+",";
		code += myValues.autoWaves.ToString()+",";
		code += myValues.myName+",";
		code += myValues.sensSwirls.ToString()+",";
		code += myValues.sensWaves.ToString()+",";
		code += myValues.doTopView.ToString()+",";
		code += myValues.doClouds.ToString()+",";
		code += myValues.sensSun.ToString()+",";
		code += myValues.doVoxel.ToString()+",";
		code += myValues.finalActiv.ToString();
		return code;
	}

	/// <summary>
	/// Copies each field by hand; a field added to BaliseValues must be added here too, or it keeps
	/// its previous value.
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
		// Ignored while the tool screen is invisible or something else in the world is selected.
		if( OutilScreen.Instance.IsInvisible() || World.Instance.stuffSelected){
			return;
		}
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
		// A preset titled exactly "FISHBONES" also triggers the matching world sequence after its
		// values are applied.
		if(title.text == "FISHBONES"){
			World.Instance.LaunchFISHBONES();
		}
	}
}
