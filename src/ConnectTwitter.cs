using UnityEngine;

/// <summary>
/// Plain stand-in for the sharing and sign-in service, which is not rebuilt here. Only the sharing
/// menu's open state and the button that opens it are kept; nothing opens the menu, so menuIsOpen
/// stays false.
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
