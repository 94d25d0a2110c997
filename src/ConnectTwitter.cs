using UnityEngine;

/// <summary>
/// Entry to the sharing menu. Only its open state and the button that opens it are kept here;
/// nothing opens the menu, so menuIsOpen stays false.
/// </summary>
public class ConnectTwitter : MonoBehaviour {
	public static ConnectTwitter Instance;

	public bool menuIsOpen;

	public GameObject buttonOpenMenu;

	void Awake(){
		Instance = this;
	}

	public bool IsMenuTwitterOpen(){
		return menuIsOpen;
	}

	public void AfficheButtonOpenTwitterMenu(bool show){
		buttonOpenMenu.SetActive(show);
	}
}
