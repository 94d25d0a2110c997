/*
 * Links a UI toggle to a balise: switching it on makes that balise the indicator's target, and
 * switching it off clears the target only when no toggle in the group remains on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleBalise : MonoBehaviour 
{

    public Toggle myToggle;

    public Balise myBalise;

    void Awake()
	{
        myToggle.onValueChanged.AddListener (GoActivate);
    }

    void GoActivate(bool activate)
	{

        if (myBalise == null) {
            return;
        }

        if (activate == true)
		{
            BaliseIndicator.Instance.myBalise = myBalise;
        }
		else 
		{
            if (BalisesManager.Instance.listBalisesToggleGroup.AnyTogglesOn() == false)
			{
                BaliseIndicator.Instance.myBalise = null;
            }
        }
    }

    void Start () 
	{
	
	}

	void Update () 
	{
	
	}
}
