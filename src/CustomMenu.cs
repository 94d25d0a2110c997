using UnityEngine;

/// <summary>
/// Menu of found models: one tab per toggle group, switched by its button. The selected tab comes
/// back from "IndexSelectedOnglet" (-1 means none, then tab 0).
/// </summary>
public class CustomMenu : MonoBehaviour
{
    public static CustomMenu Instance;

    // Tabs 0..2 hold the ModelScan, ModelAltMap and ModelOscillo toggles, tab 3 the notes.
    public CustomToggleGroup[] toggleGroups;
    public CustomButtonClick[] ongletButtons;

    public int currentIndexOnglet;
    public CustomToggleGroup currentToggleGroup;

    // Where the lucioles of tabs 0..2 land.
    public GameObject positionLucioleCatch1;
    public GameObject positionLucioleCatch2;
    public GameObject positionLucioleCatch3;

    void Awake()
    {
        Instance = this;

        currentIndexOnglet = PlayerPrefs.GetInt("IndexSelectedOnglet", -1);
        if (currentIndexOnglet == -1)
        {
            currentIndexOnglet = 0;
        }
        currentToggleGroup = toggleGroups[currentIndexOnglet];

        // Set before any Start, so toggles and presets loaded there know whether their tab shows.
        for (int i = 0; i < toggleGroups.Length; i++)
        {
            toggleGroups[i].isActive = i == currentIndexOnglet;
        }

        for (int i = 0; i < ongletButtons.Length; i++)
        {
            int index = i;
            ongletButtons[i].OnClicked += () => ClickOnglet(index);
        }
    }

    void Start()
    {
        SelectOnglet(currentIndexOnglet);
    }

    void ClickOnglet(int index)
    {
        AudioManager.Instance.PlayToggleGroupSound();
        SelectOnglet(index);
    }

    void SelectOnglet(int index)
    {
        currentIndexOnglet = index;
        currentToggleGroup = toggleGroups[index];

        HideAllModels();

        // The others are hidden first, so the shown group's active toggle sets its model last.
        for (int i = 0; i < toggleGroups.Length; i++)
        {
            if (i != index)
            {
                toggleGroups[i].Show(false);
            }
        }
        currentToggleGroup.Show(true);

        currentToggleGroup.SetText(currentToggleGroup.GetActiveToggle());
    }

    public void HideAllModels()
    {
        World.Instance.altMapModel.ShowModel(false);
        World.Instance.oscilloModel.modelOscillo = -1;
        World.Instance.scanModel.indexModel = -1;
    }

    public void SaveValuesDecalY()
    {
        foreach (CustomToggleGroup group in toggleGroups)
        {
            group.SaveValueDecalY();
        }
    }

    public void ResetValuesDecalY()
    {
        foreach (CustomToggleGroup group in toggleGroups)
        {
            group.ResetValueDecalY();
        }
    }
}
