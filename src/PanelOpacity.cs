using UnityEngine;

/// <summary>
/// Opacity 0..1 of the panel it sits on, read by the panel's displays.
/// </summary>
public class PanelOpacity : MonoBehaviour {
	public float opacityPanel = 1;
}
