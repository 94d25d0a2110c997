/*
 * Raises a static event just before the attached camera renders.
 */
using UnityEngine;
using System;

public class CameraEvent : MonoBehaviour {

	public static event Action OnPreRenderEvent;

	void OnPreRender() {
		if (OnPreRenderEvent != null)
			OnPreRenderEvent();
	}
}
