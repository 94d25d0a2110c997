/*
 * Groups four lockers, each with four unlocker objects. Opening all four unlockers of a locker
 * enables its activator button, or gives it a disabled look when canActivate is false. The four
 * activators toggle a camera angle, inverted colours, a rotating sun with a scan effect, and
 * stronger light with strata. Once all four are open, a final activator toggles a fade of explorer
 * dots. The light's angle and direction and the scan progress persist in PlayerPrefs.
 */
using UnityEngine;
using System.Linq;

public class FinalPanel : MonoBehaviour {
	public static FinalPanel Instance;
	/// <summary>
	/// Static flags, so the nested Locker class reads the same values for every panel.
	/// </summary>
	public static bool canActivate = true;
	public static bool canActivateFinal = true;
	public bool activateAtStart = true;

	public CustomButton finalActivator;
	public Material finalLandscape;
	public Material camEffect;
	public Material matTopography;

	public Light mainLight;
	public bool showExplorers;
	public float valueAlphaDots;

	public float sensRotateLight = 1f;

	/// <summary>
	/// 999 acts as the "no saved angle" marker that Start checks.
	/// </summary>
	public float valueRotateLight = 999f;

	private bool turningSun;
	private float progressMagicScan;

	[System.Serializable]
	public class Locker{
		public CustomButton activator;
		public bool stateActivator;

		public GameObject[] unlockers = new GameObject[4];
		public bool[] statesUnlockers = new bool[4];

		/// <summary>
		/// Each call lights one unlocker. When none of the four states is false, the activator is
		/// styled and enabled, or marked in the disabled style if canActivate is off. Repeated
		/// calls reapply the styling.
		/// </summary>
		public void OpenUnlocker(int index){
			statesUnlockers[index] = true;
			unlockers[index].GetComponent<Renderer>().material.SetInt("_DrawCircle",1);
			unlockers[index].GetComponent<Renderer>().material.SetInt("_Circle",0);

			if(!statesUnlockers.Contains(false)){
				if(canActivate){
					stateActivator = true;
					activator.gameObject.GetComponent<Renderer>().material.SetFloat("_IndexColorIn",0);
					activator.gameObject.GetComponent<Renderer>().material.SetFloat("_IndexColorInHover",5);
					activator.canInterract=true;
				}else{
					stateActivator = true;
					activator.gameObject.GetComponent<Renderer>().material.SetFloat("_IndexColorIn",2);
					activator.gameObject.GetComponent<Renderer>().material.SetFloat("_IndexColorInHover",2);
					activator.gameObject.GetComponent<Renderer>().material.SetInt("_DrawCircle",1);
				}
			}
		}
		/// <summary>
		/// Skips the unlockers and the canActivate check entirely.
		/// </summary>
		public void ForceOpen(){
			stateActivator = true;
			activator.gameObject.GetComponent<Renderer>().material.SetFloat("_IndexColorIn",0);
			activator.gameObject.GetComponent<Renderer>().material.SetFloat("_IndexColorInHover",5);
			activator.canInterract=true;
		}
	}

	public Locker[] lockers = new Locker[4];

	public void Awake(){
		Instance = this;
		// Expects all four lockers and their activators to be assigned before Awake.
		lockers[0].activator.OnClicked +=ActivateEffect0;
		lockers[1].activator.OnClicked +=ActivateEffect1;
		lockers[2].activator.OnClicked +=ActivateEffect2;
		lockers[3].activator.OnClicked +=ActivateEffect3;
		finalActivator.OnClicked+=ActivateFinalFeature;
	}


	void Start () {
		if(activateAtStart){
			lockers[0].ForceOpen();
			lockers[1].ForceOpen();
			lockers[2].ForceOpen();
			lockers[3].ForceOpen();
		}
		// A stored 0 means unset, which is what ResetData writes. A random direction of ±1 is then
		// picked once and saved.
		if(PlayerPrefs.GetFloat("SensRotateLight",0)==0){
			sensRotateLight = UnityEngine.Random.value >0.5f ? 1 : -1;
		}else{
			sensRotateLight = PlayerPrefs.GetFloat("SensRotateLight");
		}
		PlayerPrefs.SetFloat("SensRotateLight",sensRotateLight);

		if(PlayerPrefs.GetFloat("ValueRotateLight",999)==999){
			valueRotateLight = UnityEngine.Random.value*360;
		}else{
			valueRotateLight = PlayerPrefs.GetFloat("ValueRotateLight");
		}
		PlayerPrefs.SetFloat("ValueRotateLight",valueRotateLight);

		// Scan progress is written back and published as a global shader value so that shaders
		// start from the saved value.
		progressMagicScan = PlayerPrefs.GetFloat("ProgressMagicScan",0);
		PlayerPrefs.SetFloat("ProgressMagicScan",progressMagicScan);
		Shader.SetGlobalFloat("_ProgressMagicScan",progressMagicScan);

		Vector3 euler = mainLight.transform.eulerAngles;
		euler.y = valueRotateLight;
		mainLight.transform.eulerAngles = euler;
	}

	/// <summary>
	/// Clears the direction and scan progress but keeps the saved angle.
	/// </summary>
	public void ResetData(){
		PlayerPrefs.SetFloat("SensRotateLight",0);
		PlayerPrefs.SetFloat("ProgressMagicScan",0);
	}
	public void SaveData(){
		PlayerPrefs.SetFloat("ValueRotateLight",MyHelper.Modulo(mainLight.transform.eulerAngles.y,360));
		PlayerPrefs.SetFloat("ProgressMagicScan",progressMagicScan);
		// Saves the current direction while the sun turns, and its negation otherwise; for example
		// a direction of -1 with the sun stopped is saved as 1.
		PlayerPrefs.SetFloat("SensRotateLight",sensRotateLight * (turningSun ? 1 : -1));
	}
	void Update () {
		valueAlphaDots += Time.deltaTime * (showExplorers ? 1 : -1);
		valueAlphaDots = Mathf.Clamp01(valueAlphaDots);
		finalLandscape.SetFloat("_FinalScan",valueAlphaDots);

		if(turningSun){
			// The scan advances 1/20 per second in the direction's sign with no clamp, while the
			// light turns 72° per second: 5 seconds per full turn, and 4 turns per unit of scan.
			progressMagicScan +=sensRotateLight*Time.deltaTime/20f;
			Shader.SetGlobalFloat("_ProgressMagicScan",progressMagicScan);


			Vector3 euler = mainLight.transform.eulerAngles;
			euler.y += Time.deltaTime * 72 * sensRotateLight;
			euler.y = MyHelper.Modulo(euler.y,360);
			mainLight.transform.eulerAngles = euler;
		}
	}

	public void ActivateEffect2(){
		finalLandscape.SetInt("_MagicScan",lockers[2].activator.currentState ? 1: 0);
		turningSun = lockers[2].activator.currentState;
		// Stopping the sun flips the direction, so the next run goes the other way.
		if(!turningSun){
			sensRotateLight *= -1f;
		}
	}
	public void ActivateEffect1(){
		finalLandscape.SetInt("_InvertColors",lockers[1].activator.currentState ? 1: 0);
	}
	public void ActivateEffect0(){
		World.Instance.specialCamAngle = lockers[0].activator.currentState;
	}
	public void ActivateEffect3(){
		if(!lockers[3].activator.currentState){
			mainLight.intensity = 1;
			mainLight.shadowStrength = 0.4f; 
		}else{
			// When on, intensity is 1.2 and shadow strength 0.8; when off, they are 1 and 0.4.
			mainLight.intensity = 1.2f;
			mainLight.shadowStrength = 0.8f;
		}
		matTopography.SetInt("_UseStrates",lockers[3].activator.currentState ? 1: 0);

	}
	public void ActivateFinalFeature(){
		showExplorers = finalActivator.currentState;
	}

	public void OpenOneUnlocker(int indexLocker, int indexUnlocker){
		lockers[indexLocker].OpenUnlocker(indexUnlocker);
		// The final activator becomes usable only once all four lockers are open, checked after
		// each unlocker opens.
		if(lockers[0].stateActivator && lockers[1].stateActivator && lockers[2].stateActivator && lockers[3].stateActivator){
			if(canActivateFinal){
				finalActivator.gameObject.GetComponent<Renderer>().material.SetFloat("_IndexColorIn",0);
				finalActivator.gameObject.GetComponent<Renderer>().material.SetFloat("_IndexColorInHover",5);
				finalActivator.canInterract = true;
			}else{
				finalActivator.gameObject.GetComponent<Renderer>().material.SetFloat("_IndexColorIn",2);
				finalActivator.gameObject.GetComponent<Renderer>().material.SetFloat("_IndexColorInHover",2);
				finalActivator.gameObject.GetComponent<Renderer>().material.SetInt("_DrawCircle",1);
			}
		}
	}
}
