using UnityEngine;

/// <summary>
/// Colour panel: three nodes plugged into the panel's inputs choose the colour ramp of the final
/// landscape. indexRampColor is -1 while any node is off an input.
/// </summary>
public class PanelColors : MonoBehaviour {
	public static PanelColors Instance;

	public CustomMoverNode mover1;
	public CustomMoverNode mover2;
	public CustomMoverNode mover3;

	/// <summary>
	/// The panel's inputs; their count is the base of the combination.
	/// </summary>
	public InputPanelColor[] inputs;

	public Material matFinalLandscape;
	public float numberRamps = 51f;

	public int indexRampColor = -1;

	public float valueGlitch;
	public float durationGlitch = 0.5f;

	private bool firstCombination = true;

	void Awake(){
		Instance = this;
	}

	void Update(){
		int newIndex = -1;
		if(mover1.myInputIndex != -1 && mover2.myInputIndex != -1 && mover3.myInputIndex != -1){
			int nbInputs = inputs.Length;
			newIndex = (mover1.myInputIndex * nbInputs + mover2.myInputIndex) * nbInputs + mover3.myInputIndex;
		}

		if(newIndex != indexRampColor){
			// The combination restored at start does not glitch.
			if(!firstCombination){
				valueGlitch = 1f;
			}
			indexRampColor = newIndex;
			// Same offset as SlidersManager.ModifyRampColor; with a node off, the last ramp stays.
			if(indexRampColor != -1){
				matFinalLandscape.SetTextureOffset("_RampColors", new Vector2(0, 1 - indexRampColor / numberRamps - 0.5f));
			}
		}
		firstCombination = false;

		valueGlitch -= Time.deltaTime / durationGlitch;
		valueGlitch = Mathf.Clamp01(valueGlitch);
	}
}
