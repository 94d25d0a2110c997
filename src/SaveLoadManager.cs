/*
 * Persists the interface state in PlayerPrefs as comma- and semicolon-separated strings, and
 * restores it at startup. Start runs LoadData, which rebuilds treasure states, then tab toggle
 * states, then panel positions and scales. Each of these falls back to computed defaults when
 * nothing is stored. SaveData writes the same keys back from TreasuresManager, CustomMenu and the
 * panels, asks the other managers to save their own data, and can then quit. ResetData blanks
 * these keys so the next load takes the default path. Panel positions are kept as viewport
 * coordinates and scales are divided by Screen.height/800, so a stored layout carries over to
 * another resolution.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class SaveLoadManager : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake so other scripts can reach it from their own Start.
    /// </summary>
    public static SaveLoadManager Instance;

    /// <summary>
    /// When false, LoadTreasures and LoadToggles ignore the stored strings, use their defaults and
    /// write those defaults back over what was stored.
    /// </summary>
    public bool doLoad;

    /// <summary>
    /// LoadPanelsPositions and InitPosPanelsCool index panels 0 to 6, so at least seven panels are
    /// expected, each carrying a DragAndDroper with a holder.
    /// </summary>
    public GameObject[] panels;

    public CustomInterface[] listCustomInterfaces;

    public CustomMenu theCustomMenu;
    public BalisesSaveManager theBalisesSaveManager;

    /// <summary>
    /// ResetData resets the balise codes only when this is true.
    /// </summary>
    public bool resetBalises;

    public Texture2D texTest;    

	void Awake () {
        Instance = this;
	}

    void Start()
    {
        // Loading runs in Start rather than Awake, so the World, TreasuresManager and CustomMenu
        // singletons read during the load have already run their Awake.
        LoadData();
    }

    void LoadData()
    {
        LoadTreasures();        
        LoadToggles();
        
        LoadPanelsPositions();
    }

    /// <summary>
    /// Reads "PosPanels", one "x,y,scale" entry per panel separated by ';', for example
    /// "0.5,0.9,2.04;...". With nothing stored, it computes the default layout and stores it.
    /// Otherwise, each panel is placed at its stored viewport point.
    /// </summary>
    void LoadPanelsPositions()
    {
        string posPanels = PlayerPrefs.GetString("PosPanels", string.Empty);

        
            if (posPanels == string.Empty)
            {
                InitPosPanelsCool();
                SavePrefPanelPositions();
            }
            else
            {
                string[] posPanelsTab = posPanels.Split(";"[0]);
                // Only the first seven entries are read, whatever the length of panels.
                for (int i = 0; i < 7; i++)
                {
                    // The third value is a scale normalised to an 800-pixel-high screen. A stored
                    // 2.04 on a 1600-pixel screen becomes 4.08 and is then clamped to the panel's
                    // minMaxScal.
                    string[] posPanelsValues = posPanelsTab[i].Split(","[0]);
                    // Read in the invariant culture that SavePanelPositions writes with.
                    Vector3 posPanel = World.Instance.cameraInterface.ViewportToWorldPoint(new Vector3(float.Parse(posPanelsValues[0], CultureInfo.InvariantCulture), float.Parse(posPanelsValues[1], CultureInfo.InvariantCulture), 0));
                    // The viewport conversion yields a point at z 0, so the panel keeps its own
                    // depth.
                    posPanel.z = panels[i].transform.position.z;
                    panels[i].GetComponent<DragAndDroper>().limPos = posPanel;
                    // The DragAndDroper's limPos and the transform both receive the same point.
                    panels[i].transform.position = panels[i].GetComponent<DragAndDroper>().limPos;

                    //scale

                    panels[i].transform.localScale = Vector3.one * Mathf.Clamp(float.Parse(posPanelsValues[2], CultureInfo.InvariantCulture) * ((float)Screen.height / 800), panels[i].GetComponent<DragAndDroper>().minMaxScal.x, panels[i].GetComponent<DragAndDroper>().minMaxScal.y);
                }
            }
        
        
    }

    /// <summary>
    /// Builds the default layout. Each panel first gets a resolution-relative scale (a fixed factor
    /// times Screen.height/800, clamped to its minMaxScal). It is then placed near a screen edge or
    /// corner, offset by its holder's on-screen size. The scale is set before BoundsToScreenRect
    /// measures the holder's collider, because those bounds change with the scale.
    /// </summary>
    void InitPosPanelsCool()
    {
        Camera cam = World.Instance.cameraInterface;
        // For example, a 1080-pixel-high screen gives 1.35, so panel 0's factor of 2.04 becomes
        // 2.754 before clamping.
        float scaleWithResolution = (float)Screen.height / 800;

        //panels 1        

        panels[0].transform.localScale = Vector3.one * Mathf.Clamp(scaleWithResolution * 2.04f, panels[0].GetComponent<DragAndDroper>().minMaxScal.x, panels[0].GetComponent<DragAndDroper>().minMaxScal.y);

        GameObject insideP1 = panels[0].GetComponentInChildren<DragAndDroper>().holder;
        Rect insideP1Rect = BoundsToScreenRect(insideP1.GetComponent<Collider>().bounds);

        // Starts from the top edge, 50 px right of centre, then moves down by half the holder's
        // screen height and right by half its width.
        Vector3 posP1 = cam.ScreenToWorldPoint(new Vector3((float)Screen.width / 2 + 50, (float)Screen.height, 0) - Vector3.up * insideP1Rect.height / 2 + Vector3.right * insideP1Rect.width / 2);
        posP1.z = panels[0].transform.position.z;
        panels[0].GetComponent<DragAndDroper>().limPos = posP1;
        panels[0].transform.position = panels[0].GetComponent<DragAndDroper>().limPos;

        //panels 2

        panels[1].transform.localScale = Vector3.one * Mathf.Clamp(scaleWithResolution * 1.64f, panels[1].GetComponent<DragAndDroper>().minMaxScal.x, panels[1].GetComponent<DragAndDroper>().minMaxScal.y);

        GameObject insideP2 = panels[1].GetComponentInChildren<DragAndDroper>().holder;
        Rect insideP2Rect = BoundsToScreenRect(insideP2.GetComponent<Collider>().bounds);

        // Top-left corner, 10 px in from the left, with the same half-size offsets.
        Vector3 posP2 = cam.ScreenToWorldPoint(new Vector3(10, (float)Screen.height, 0) - Vector3.up * insideP2Rect.height / 2 + Vector3.right * insideP2Rect.width / 2);
        posP2.z = panels[1].transform.position.z;
        panels[1].GetComponent<DragAndDroper>().limPos = posP2;
        panels[1].transform.position = panels[1].GetComponent<DragAndDroper>().limPos;

        //panels 3

        panels[2].transform.localScale = Vector3.one * Mathf.Clamp(scaleWithResolution * 1.74f, panels[2].GetComponent<DragAndDroper>().minMaxScal.x, panels[2].GetComponent<DragAndDroper>().minMaxScal.y);

        GameObject insideP3 = panels[2].GetComponentInChildren<DragAndDroper>().holder;
        Rect insideP3Rect = BoundsToScreenRect(insideP3.GetComponent<Collider>().bounds);

        // Top-right corner, moved down by the holder's full height less 60 px and left by half its
        // width plus 30 px.
        Vector3 posP3 = cam.ScreenToWorldPoint(new Vector3((float)Screen.width, (float)Screen.height, 0) - Vector3.up * (insideP3Rect.height / 1 - 60) - Vector3.right * (insideP3Rect.width / 2 + 30));
        posP3.z = panels[2].transform.position.z;
        panels[2].GetComponent<DragAndDroper>().limPos = posP3;
        panels[2].transform.position = panels[2].GetComponent<DragAndDroper>().limPos;

        //panels 4
        panels[3].transform.localScale = Vector3.one * Mathf.Clamp(scaleWithResolution * 1.34f, panels[3].GetComponent<DragAndDroper>().minMaxScal.x, panels[3].GetComponent<DragAndDroper>().minMaxScal.y);

        GameObject insideP4 = panels[3].GetComponentInChildren<DragAndDroper>().holder;
        Rect insideP4Rect = BoundsToScreenRect(insideP4.GetComponent<Collider>().bounds);

        // Anchored 90 px left of centre and 20 px above the bottom edge.
        Vector3 posP4 = cam.ScreenToWorldPoint(new Vector3((float)Screen.width / 2 - 90, 20, 0) + Vector3.up * insideP1Rect.height / 2 - Vector3.right * insideP1Rect.width / 2);
        posP4.z = panels[3].transform.position.z;
        panels[3].GetComponent<DragAndDroper>().limPos = posP4;
        panels[3].transform.position = panels[3].GetComponent<DragAndDroper>().limPos;

        //panels 5

        panels[4].transform.localScale = Vector3.one * Mathf.Clamp(scaleWithResolution * 1.42f, panels[4].GetComponent<DragAndDroper>().minMaxScal.x, panels[4].GetComponent<DragAndDroper>().minMaxScal.y);
        GameObject insideP5 = panels[4].GetComponentInChildren<DragAndDroper>().holder;
        Rect insideP5Rect = BoundsToScreenRect(insideP5.GetComponent<Collider>().bounds);

        // Bottom-left corner, raised by half the holder's height less 20 px and moved right by
        // half its width.
        Vector3 posP5 = cam.ScreenToWorldPoint(Vector3.zero + Vector3.up * (insideP5Rect.height / 2 - 20) + Vector3.right * insideP5Rect.width / 2);
        posP5.z = panels[4].transform.position.z;
        panels[4].GetComponent<DragAndDroper>().limPos = posP5;
        panels[4].transform.position = panels[4].GetComponent<DragAndDroper>().limPos;

        //panels 6
        panels[5].transform.localScale = Vector3.one * Mathf.Clamp(scaleWithResolution * 1.2f, panels[5].GetComponent<DragAndDroper>().minMaxScal.x, panels[5].GetComponent<DragAndDroper>().minMaxScal.y);
        
        GameObject insideP6 = panels[5].GetComponentInChildren<DragAndDroper>().holder;
        Rect insideP6Rect = BoundsToScreenRect(insideP6.GetComponent<Collider>().bounds);

        // Bottom-right corner, with extra offsets that scale with resolution. At 1.35 the panel
        // moves a further 135 px left and 54 px down.
        Vector3 posP6 = cam.ScreenToWorldPoint(new Vector3((float)Screen.width, 0, 0) + Vector3.up * (insideP6Rect.height / 2 + scaleWithResolution * -40) - Vector3.right * (insideP6Rect.width / 2 + scaleWithResolution * 100));
        posP6.z = panels[5].transform.position.z;
        panels[5].GetComponent<DragAndDroper>().limPos = posP6;
        panels[5].transform.position = panels[5].GetComponent<DragAndDroper>().limPos;

        //panels 7
        panels[6].transform.localScale = Vector3.one * Mathf.Clamp(scaleWithResolution * 0.8f, panels[6].GetComponent<DragAndDroper>().minMaxScal.x, panels[6].GetComponent<DragAndDroper>().minMaxScal.y);

        GameObject insideP7 = panels[6].GetComponentInChildren<DragAndDroper>().holder;
        Rect insideP7Rect = BoundsToScreenRect(insideP7.GetComponent<Collider>().bounds);

        // Top-right corner, 10 px further in from both edges than the half-size offset.
        Vector3 posP7 = cam.ScreenToWorldPoint(new Vector3((float)Screen.width, (float)Screen.height, 0) - Vector3.up * (insideP7Rect.height / 2 + 10) - Vector3.right * (insideP7Rect.width / 2 + 10));
        posP7.z = panels[6].transform.position.z;
        panels[6].GetComponent<DragAndDroper>().limPos = posP7;
        panels[6].transform.position = panels[6].GetComponent<DragAndDroper>().limPos;

    }

	
    void OnGUI()
    {
        
    }

    

    /// <summary>
    /// Projects the bounds corners (max.x, min.y) and (min.x, max.y), flattened to z 0, through the
    /// interface camera. It returns a Rect whose y is measured from the top of the screen. On an
    /// 800-pixel-high screen, corners landing at (100,500) and (300,400) give Rect(100, 300, 200,
    /// 100).
    /// </summary>
    public Rect BoundsToScreenRect(Bounds bounds)
    {
        Camera camTreasureMenu = World.Instance.cameraInterface;

        Vector3 vect3DTR = new Vector3(bounds.max.x, bounds.min.y, 0);
        Vector3 vect3DBL = new Vector3(bounds.min.x, bounds.max.y, 0);
        
        Vector3 origin = camTreasureMenu.WorldToScreenPoint(vect3DBL);
        Vector3 extent = camTreasureMenu.WorldToScreenPoint(vect3DTR);
        
        return new Rect(origin.x, Screen.height - origin.y, extent.x - origin.x, origin.y - extent.y);
        
    }

    /// <summary>
    /// Uses the same encoding as SavePanelPositions but stores it under "PrefPosPanels", a key
    /// LoadData does not read. It is called after the default layout is built and on F3.
    /// </summary>
    void SavePrefPanelPositions()
    {
        string posPanels = string.Empty;
        for (int i = 0; i < panels.Length; i++)
        {
            Vector3 posPanel = World.Instance.cameraInterface.WorldToViewportPoint(panels[i].transform.position);
            posPanels += posPanel.x.ToString(CultureInfo.InvariantCulture);
            posPanels += ",";
            posPanels += posPanel.y.ToString(CultureInfo.InvariantCulture);
            posPanels += ",";
            // Dividing by Screen.height/800 lets the load side multiply back; a scale of 2.7 on a
            // 1080-pixel screen is saved as 2.0.
            posPanels += (panels[i].transform.localScale.y / ((float)Screen.height / 800)).ToString(CultureInfo.InvariantCulture);
            // No separator follows the last entry.
            if (i < panels.Length - 1)
            {
                posPanels += ";";
            }
        }
        PlayerPrefs.SetString("PrefPosPanels", posPanels);
    }

    /// <summary>
    /// Writes every panel to "PosPanels" in the format LoadPanelsPositions parses. The invariant
    /// culture keeps the decimal point as '.', so it never clashes with the ',' separator.
    /// </summary>
    void SavePanelPositions()
    {
        string posPanels = string.Empty;
        for (int i = 0; i < panels.Length; i++)
        {
            Vector3 posPanel = World.Instance.cameraInterface.WorldToViewportPoint(panels[i].transform.position);
            posPanels += posPanel.x.ToString(CultureInfo.InvariantCulture);
            posPanels += ",";
            posPanels += posPanel.y.ToString(CultureInfo.InvariantCulture);
            posPanels += ",";
            posPanels += (panels[i].transform.localScale.y / ((float)Screen.height / 800)).ToString(CultureInfo.InvariantCulture);
            if (i < panels.Length - 1)
            {
                posPanels += ";";
            }
        }
        PlayerPrefs.SetString("PosPanels", posPanels);
    }
    /// <summary>
    /// Handles each of the four treasure lists in turn. It builds a default "0,0,...,0" string as
    /// long as the list, takes the stored "StateTreasuresN" when doLoad is set and the value is
    /// non-empty, writes the chosen string back, and passes the split array to TreasuresManager.
    /// Three treasures give "0,0,0". With zero treasures the string is empty and Split yields one
    /// empty entry.
    /// </summary>
    void LoadTreasures()
    {
        for (int n = 0; n < 4; n++)
        {
            string defaultStatesString = string.Empty;
            int theLength = 0;
            switch (n)
            {
                case 0:
                    theLength = World.Instance.listTreasuresA.Count;
                    break;
                case 1:
                    theLength = World.Instance.listTreasuresB.Count;
                    break;
                case 2:
                    theLength = World.Instance.listTreasuresC.Count;
                    break;
                case 3:
                    theLength = World.Instance.listTreasuresD.Count;
                    break;
            }

            for (int i = 0; i < theLength; i++)
            {
                defaultStatesString += "0";
                
                if (i < theLength - 1)
                {
                    defaultStatesString += ",";
                }
            }
            string statesString = string.Empty;
            if (doLoad)
            {
                statesString = PlayerPrefs.GetString("StateTreasures" + n.ToString(), defaultStatesString);
            }
            // An empty stored value, as ResetData leaves it, is treated as nothing stored.
            if (statesString == string.Empty)
            {
                statesString = defaultStatesString;
            }

            PlayerPrefs.SetString("StateTreasures"+n.ToString(),statesString);

            string[] statesTab = statesString.Split(","[0]);

            TreasuresManager.Instance.GenerateStatesTreasures(n, statesTab);
        }


    }

    /// <summary>
    /// Applies the same scheme to the three tab toggle groups, with a three-character code per
    /// toggle. The first toggles of each tab get fixed codes and the rest get "010", so a tab 1
    /// group of four toggles defaults to "101,110,010,010". After the states are applied, each
    /// group refreshes its found, new and empty status. The current group's active toggle model,
    /// its text and the radar are updated last.
    /// </summary>
    void LoadToggles()
    {
        for (int onglet = 0; onglet < 3; onglet++)
        {
            string defaultStatesString = string.Empty;
            int theLength = CustomMenu.Instance.toggleGroups[onglet].myToggles.Count;
            for (int i = 0; i < theLength; i++)
            {
                bool isDefault = true;
                if (onglet == 0)
                {
                    if (i == 0)
                    {
                        //on commence par active +found
                        defaultStatesString += "100";
                        isDefault = false;
                    }
                    else if (i == 1)
                    {
                        //ensuite full+unread
                        defaultStatesString += "101";
                        isDefault = false;
                    }
                    else if (i == 2)
                    {
                        //ensuite normal+Latest
                        defaultStatesString += "110";
                        isDefault = false;
                    }
                    
                }
                else if (onglet == 1)
                {
                    if (i == 0)
                    {
                        //all + unread
                        defaultStatesString += "101";
                        isDefault = false;
                    }
                    else if (i == 1)
                    {
                        //6+6+6+latest
                        defaultStatesString += "110";
                        isDefault = false;
                    }
                }
                else if (onglet == 2)
                {
                    if (i == 0)
                    {
                        //le +hide+notes
                        defaultStatesString += "101";
                        isDefault = false;
                    }
                }
                if (isDefault)
                {
                    defaultStatesString += "010";                    
                }

                if (i < theLength - 1)
                {
                    defaultStatesString += ",";
                }
            }
            string statesString = string.Empty;
            if (doLoad)
            {
                statesString = PlayerPrefs.GetString("StateToggles" + onglet.ToString(), defaultStatesString);
            }
            if (statesString == string.Empty)
                statesString = defaultStatesString;

            PlayerPrefs.SetString("StateToggles" + onglet.ToString(), statesString);

            string[] statesTab = statesString.Split(","[0]);

            CustomMenu.Instance.toggleGroups[onglet].SetStatesToggles(statesTab);
            CustomMenu.Instance.toggleGroups[onglet].UpdateAlreadyFoundToggles();
            CustomMenu.Instance.toggleGroups[onglet].CheckNew();
            CustomMenu.Instance.toggleGroups[onglet].CheckEmpty();
        }
        // SetModel runs only when a toggle is active, whereas SetText is called even when
        // GetActiveToggle returns null.
        if (CustomMenu.Instance.currentToggleGroup.GetActiveToggle() != null)
        {
            CustomMenu.Instance.currentToggleGroup.GetActiveToggle().SetModel();
        }

        CustomMenu.Instance.currentToggleGroup.SetText(CustomMenu.Instance.currentToggleGroup.GetActiveToggle());
        World.Instance.UpdateFeedbackRadar();

    }

    /// <summary>
    /// Writes each treasure bool as "1" or "0", so {true,false,true} becomes "1,0,1". Each toggle's
    /// GetStateCode is joined with commas, using the keys LoadData reads. Panels, custom
    /// interfaces, world position, selected tab and display indexes, and the other managers' own
    /// data follow. Application.Quit is called only after all of this is written.
    /// </summary>
    public void SaveData(bool thenQuit)
    {
        for (int onglet = 0; onglet < 4; onglet++)
        {
            string myStates = string.Empty;
            bool[] statesToSave = null;
            switch (onglet)
            {
                case 0:
                    statesToSave = TreasuresManager.Instance.statesTreasuresA;
                    break;
                case 1:
                    statesToSave = TreasuresManager.Instance.statesTreasuresB;
                    break;
                case 2:
                    statesToSave = TreasuresManager.Instance.statesTreasuresC;
                    break;
                case 3:
                    statesToSave = TreasuresManager.Instance.statesTreasuresD;
                    break;
            }
            for (int i = 0; i < statesToSave.Length; i++)
            {
                myStates += statesToSave[i] ? "1" : "0";
                if (i < statesToSave.Length - 1)
                {
                    myStates += ",";
                }
            }
            PlayerPrefs.SetString("StateTreasures" + onglet.ToString(), myStates);
        }

       

        for (int onglet = 0; onglet < 3; onglet++)
        {
            string myStates = string.Empty;

            for (int i = 0; i < CustomMenu.Instance.toggleGroups[onglet].myToggles.Count; i++)
            {
                myStates += CustomMenu.Instance.toggleGroups[onglet].myToggles[i].GetStateCode();
                if (i < CustomMenu.Instance.toggleGroups[onglet].myToggles.Count - 1)
                {
                    myStates += ",";
                }
            }            
            PlayerPrefs.SetString("StateToggles" + onglet.ToString(), myStates);
        }
        //savePanel POsitions
        SavePanelPositions();

        foreach (CustomInterface myci in listCustomInterfaces)
        {
            myci.SaveValues();
        }

        // Stored as "x,y" in the invariant culture.
        PlayerPrefs.SetString("InitPosWorld", World.Instance.showNormPosInWorld.x.ToString(CultureInfo.InvariantCulture) + "," + World.Instance.showNormPosInWorld.y.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("IndexSelectedOnglet", CustomMenu.Instance.currentIndexOnglet);
        PlayerPrefs.SetInt("IndexSelectedDisplay", OutilScreen.Instance.currentIndexDisplay);
        FinalPanel.Instance.SaveData();
        CustomMenu.Instance.SaveValuesDecalY();
        BalisesSaveManager.Instance.SaveCodeBalises();
        FinalMessage.Instance.SaveData();
        OutilScreen.Instance.SaveData();
        if (thenQuit)
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// F3 stores the current layout under "PrefPosPanels", except while the ConnectTwitter menu is
    /// open.
    /// </summary>
    void Update()
    {
        if (!ConnectTwitter.Instance.menuIsOpen)
        {
            if (Input.GetKeyDown(KeyCode.F3))
            {
                SavePrefPanelPositions();
            }
        }
    }

    /// <summary>
    /// Stops at the first selected interface; an empty list returns false.
    /// </summary>
    public bool IsSomethingSelected()
    {
        bool answer = false;
        foreach (CustomInterface ci in listCustomInterfaces)
        {
            if (ci.isSelected)
            {
                answer = true; break;
            }
        }
        return answer;
    }

    /// <summary>
    /// Blanks the keys so the next load rebuilds defaults. Empty treasure and toggle strings fall
    /// back to their defaults, and an empty "PosPanels" triggers InitPosPanelsCool. The tab and
    /// display indexes become -1 and "AlreadyRead" becomes "0,0,0". The menu and balise resets go
    /// through the inspector references theCustomMenu and theBalisesSaveManager rather than the
    /// singletons.
    /// </summary>
    public void ResetData()
    {
        PlayerPrefs.SetString("StateTreasures0", string.Empty);
        PlayerPrefs.SetString("StateTreasures1", string.Empty);
        PlayerPrefs.SetString("StateTreasures2", string.Empty);
        PlayerPrefs.SetString("StateTreasures3", string.Empty);
        PlayerPrefs.SetString("StateToggles0", string.Empty);
        PlayerPrefs.SetString("StateToggles1", string.Empty);
        PlayerPrefs.SetString("StateToggles2", string.Empty);
        PlayerPrefs.SetString("PosPanels", string.Empty);
        PlayerPrefs.SetString("InitPosWorld", string.Empty);
        PlayerPrefs.SetInt("IndexSelectedOnglet", -1);
        PlayerPrefs.SetInt("IndexSelectedDisplay", -1);
        PlayerPrefs.SetString("AlreadyRead", "0,0,0");
        OutilScreen.Instance.ResetData();
        theCustomMenu.ResetValuesDecalY();
        if (resetBalises)
        {
            theBalisesSaveManager.ResetCodeBalises();
        }
        foreach (CustomInterface ci in listCustomInterfaces)
        {
            ci.ResetValues();
        }
    }

    void OnApplicationQuit()
    {
        
        
    }
}
