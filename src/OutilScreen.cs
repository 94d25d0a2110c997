using UnityEngine;

/// <summary>
/// The tool screen panel. Its red, green and blue sliders tint the screen. Its opacity says how
/// visible it is: below 1 the other controls ignore the mouse, at 0 it is totally invisible.
/// </summary>
public class OutilScreen : MonoBehaviour {
	public static OutilScreen Instance;

	public CustomSlider red;
	public CustomSlider green;
	public CustomSlider blue;

	public Renderer screenRenderer;

	public float opacity = 1f;

	/// <summary>
	/// -1 means no display selected.
	/// </summary>
	public int currentIndexDisplay = -1;

	/// <summary>
	/// Pixels the panel was dragged this frame.
	/// </summary>
	public float deltaPos;

	private DragAndDroper myDragAndDroper;
	private Camera myCam;
	private Vector2 previousScreenPos;

	void Awake(){
		Instance = this;
	}

	void Start(){
		currentIndexDisplay = PlayerPrefs.GetInt("IndexSelectedDisplay", -1);
		// -1 marks no saved opacity, so the default stays.
		float savedOpacity = PlayerPrefs.GetFloat("OpacityOutilScreen", -1);
		if(savedOpacity >= 0){
			opacity = savedOpacity;
		}
		myDragAndDroper = GetComponent<DragAndDroper>();
		myCam = myDragAndDroper.myCam;
		previousScreenPos = MyHelper.Vector3ToVector2(myCam.WorldToScreenPoint(transform.position));
	}

	void Update(){
		Vector2 screenPos = MyHelper.Vector3ToVector2(myCam.WorldToScreenPoint(transform.position));
		// Only a drag counts, not the layout placed at load.
		deltaPos = myDragAndDroper.isSelected ? Vector2.Distance(screenPos, previousScreenPos) : 0f;
		previousScreenPos = screenPos;

		screenRenderer.material.SetColor("_Color", new Color(red.currentValue, green.currentValue, blue.currentValue, opacity));

		foreach(Renderer r in GetComponentsInChildren<Renderer>()){
			r.material.SetFloat("_Opacity", opacity);
		}
	}

	public bool IsInvisible(){
		return opacity < 1f;
	}

	public bool IsTotallyInvisible(){
		return opacity <= 0f;
	}

	public void SaveData(){
		PlayerPrefs.SetFloat("OpacityOutilScreen", opacity);
	}

	public void ResetData(){
		PlayerPrefs.SetFloat("OpacityOutilScreen", -1);
	}
}
