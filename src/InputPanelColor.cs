/*
 * Holds an index and a connection flag, with no per-frame behaviour.
 */
using UnityEngine;

public class InputPanelColor : MonoBehaviour {
	public int index;
	public bool isConnected;
	
	void Start () {}
	
	void Update () {}
}
