using UnityEngine;

/// <summary>
/// Keeps line width visually constant across resolutions, using 558 pixels of screen height as the
/// reference.
/// </summary>
public class AutoSizeLineRenderer : MonoBehaviour {

	public GameObject reference;

	public Vector2 baseScale = new Vector2(0.03f, 0.03f);

	// Use this for initialization
	void Start () {

		DrawQuadShade.OnPostRenderEvent += ChangeScale;

	}

	void OnDestroy()
	{
		DrawQuadShade.OnPostRenderEvent -= ChangeScale;
	}
	
	void ChangeScale()
	{
		// The handler is removed in OnDestroy; Unity's null check skips destroyed instances.
		if (this != null)
		{
			// Width = 558 / screen height × base × reference scale; at 1116 px high with scale 1
			// that is 0.015.
			GetComponent<LineRenderer>().SetWidth(558f / Screen.height * baseScale.x * reference.transform.localScale.x, 
			                                      558f / Screen.height * baseScale.y * reference.transform.localScale.x);
		}
	}
}
