/*
 * Manages a scrollable vertical list of toggles, of which only the toggles already found are shown
 * and clickable. Awake collects the child toggles and builds the found list sorted by indexInList,
 * and Start restores the scroll offset decalY from PlayerPrefs. While isActive, which Show sets,
 * each frame applies scroll input to decalY, clamps it, switches the arrow renderers and
 * repositions the found toggles. Each frame it also tests clicks, and a clicked toggle becomes the
 * only active found toggle and shows its message. When a save manager is assigned, it supplies the
 * list length and receives the offset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CustomToggleGroup : MonoBehaviour
{
    #region VARIABLES

    public Camera myCam;
    public LayerMask layerKnobs;
    public bool isActive;
    public float decalY;
    public float sensIncrease;
    public bool hoverArrowUp;
    public bool hoverArrowDown;
    public GameObject arrowUp;
    public GameObject arrowDown;

    public GameObject mySymbolNew;
    public CustomMover myScroll;

    public string nameSave;

    public BalisesSaveManager myBaliseSaveManager;

    /// <summary>
    /// Every CustomToggle gathered in Awake; CheckEmpty and SetStatesToggles use this full list,
    /// while the rest of the class uses alreadyFoundToggles.
    /// </summary>
    public List<CustomToggle> myToggles = new List<CustomToggle>();
    /// <summary>
    /// Found toggles sorted by indexInList; the list index sets each row's position and the search
    /// order of GetActiveToggle.
    /// </summary>
    private List<CustomToggle> alreadyFoundToggles = new List<CustomToggle>();
    public float amountToggleArrows = 6f;


    #endregion
    #region MONOBEHAVIOUR

    void Awake()
    {

        // GetComponentsInChildren without includeInactive returns only active children, so toggles
        // disabled at Awake are left out.
        myToggles = GetComponentsInChildren<CustomToggle>().ToList();

        UpdateAlreadyFoundToggles();

    }

    void Start()
    {
        // The key is the object's name, so groups with the same name share one saved offset.
        nameSave = gameObject.name;

        float defaultValue = 0;
        // -1 marks a missing or reset key; it is replaced by 0 and written back.
        decalY = PlayerPrefs.GetFloat(nameSave, -1f);
        if (decalY == -1f)
        {
            decalY = defaultValue;
            PlayerPrefs.SetFloat(nameSave, decalY);
        }

    }

    public void ResetValueDecalY()
    {
        // Storing the -1 marker makes the next Start treat the offset as unset and restart at 0.
        PlayerPrefs.SetFloat(nameSave, -1f);
    }

    public void SaveValueDecalY()
    {
        PlayerPrefs.SetFloat(nameSave, decalY);
    }

    public void UpdateAlreadyFoundToggles()
    {
        // Rebuilt from myToggles rather than appended, so only toggles with alreadyFound set are
        // kept, in indexInList order.
        alreadyFoundToggles = myToggles.Where(tog => tog.alreadyFound).OrderBy(tog => tog.indexInList).ToList();
    }

    void Update()
    {
        if (isActive)
        {
            MovementToggles();
            CheckInput();
        }
    }
    
    public void SetStatesToggles(string[] statesToggles)
    {
        // Each string goes to the toggle at the same index, so statesToggles must not be longer
        // than myToggles.
        for (int i = 0; i < statesToggles.Length; i++)
        {
            myToggles[i].SetStateFromCode(statesToggles[i]);
        }
    }

    public void MovementToggles()
    {
        float deltaMove = 0;
        if(myScroll.isSelected)
        {
            float currentVal = Mathf.Abs(myScroll.valuesXY.y);
            // Eases the stick value: a |y| of 0.5 gives 1 - cos(π/4) ≈ 0.29 and a |y| of 1 gives
            // 1, so small deflections move slowly; positive y decreases decalY.
            currentVal = 1 - Mathf.Cos(currentVal * Mathf.PI * 0.5f);

            if (myScroll.valuesXY.y > 0)
            {
                currentVal = -currentVal;
            }


            // At full deflection the offset changes by 8 units per second, whatever the frame
            // rate.
            deltaMove = Time.deltaTime * 8f * currentVal;
        }

        decalY += deltaMove;

        float amountToggle = 0;

        if(myBaliseSaveManager == null)
        {
            amountToggle = alreadyFoundToggles.Count;
        }
        else
        {
            amountToggle = myBaliseSaveManager.listBalises.Count;
        }


        // The upper bound equals (count - amountToggleArrows + 1) * 1.2; with 10 entries and the
        // default of 6 it is 6.0, five rows of 1.2.
        decalY = Mathf.Clamp(decalY, 0f, (amountToggle * 1.2f - 1.2f) - ((amountToggleArrows - 2) * 1.2f));

        if (decalY <= 0)
        {
            arrowDown.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            arrowDown.GetComponent<Renderer>().enabled = true;
        }

        // With fewer entries than amountToggleArrows the offset is forced to 0 and the up arrow is
        // hidden; the 0.005 tolerance below hides it at the upper bound despite float error.
        if (amountToggle < amountToggleArrows)
        {
            arrowUp.GetComponent<Renderer>().enabled = false;
            decalY = 0;
        }
        else if (decalY >= (amountToggle * 1.2f - 1.2f) - ((amountToggleArrows - 2) * 1.2f) - 0.005f)
        {
            arrowUp.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            arrowUp.GetComponent<Renderer>().enabled = true;
        }


        for (int i = 0; i < alreadyFoundToggles.Count; i++)
        {
            // Rows are 1.2 apart, starting at -1.2: with decalY at 0 the first row sits at -1.2
            // and the second at -2.4, and a larger decalY lifts every row.
            float decal = -1.2f - 1.2f * i + decalY;

            alreadyFoundToggles[i].transform.localPosition = new Vector3(-3.71f, decal, 2f);

        }

        if (myBaliseSaveManager != null)
        {
            myBaliseSaveManager.UpdatePositionButtons(decalY);
        }
    }

    public void SetToBottomList()
    {
        float amountToggle = 0;

        if (myBaliseSaveManager == null)
        {
            amountToggle = alreadyFoundToggles.Count;
        }
        else
        {
            amountToggle = myBaliseSaveManager.listBalises.Count;
        }

        // Same value as the clamp's upper bound; MovementToggles then applies the positions and
        // arrow states at once.
        decalY = (amountToggle * 1.2f - 1.2f) - ((amountToggleArrows - 2) * 1.2f);


        MovementToggles();

    }

    void CheckInput()
    {
        RaycastHit hit;

        bool somethingIsActive = false;

        foreach (CustomToggle tog in alreadyFoundToggles)
        {
            // One raycast runs per found toggle each frame. A hit counts only on a left-button
            // press over a toggle that isn't already active, with no menu open, stuffSelected
            // false and the screen tool visible.
            if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 10000f, layerKnobs) && !World.Instance.aMenuIsOpen && hit.collider.gameObject == tog.gameObject && tog != GetActiveToggle()
                && Input.GetMouseButtonDown(0) && !World.Instance.stuffSelected
                && !OutilScreen.Instance.IsInvisible())
            {

                if(!somethingIsActive)
                {
                    CustomMenu.Instance.HideAllModels();
                }

                if(!tog.isActive)
                {
                    SetOneToggleActive(tog);
                }
                   
            }
        }
    }

    public void Show(bool activate)
    {
        // isActive gates Update, so a hidden group neither scrolls nor reacts to clicks.
        isActive = activate;

        foreach (CustomToggle tog in alreadyFoundToggles)
        {
            tog.Show(isActive);
        }

        if(myBaliseSaveManager != null)
        {
            myBaliseSaveManager.Show(isActive);
        }
    }

    void SetOneToggleActive(CustomToggle toggleActive)
    {
        foreach (CustomToggle tog in alreadyFoundToggles)
        {
            // The chosen toggle is activated and every other found toggle is deactivated; the
            // sound and the message run only for the chosen toggle.
            tog.Activate(tog == toggleActive);

            if (tog == toggleActive)
            {
                AudioManager.Instance.PlayToggleSound();
                SetText(tog);
            }
        }
    }

    public CustomToggle GetActiveToggle()
    {
        CustomToggle activeTog = null;

        // Yields the first active toggle in indexInList order, or null if none is active.
        foreach (CustomToggle tog in alreadyFoundToggles)
        {
            if(tog.isActive)
            {
                activeTog = tog;
                break;
            }
        }

        return activeTog;
    }

    public void SetText(CustomToggle togg)
    {
        string text = " ";

        if (togg != null)
        {
            // indexMessage holds two float indices that are truncated to int; a null toggle falls
            // back to a fixed entry.
            text = ListMesages.Instance.listMessages[(int)togg.indexMessage.x][(int)togg.indexMessage.y];
        }
        else
        {
            text = ListMesages.Instance.listMessages[0][24];
        }


        TextDisplayer.Instance.SetNewMessage(text);
    }

    public void AddToggleToFoundList(CustomToggle togg)
    {
        // Duplicates are ignored. The rebuild below keeps only myToggles members whose
        // alreadyFound is set, so the added toggle stays listed only if that flag is true after
        // SetExist.
        if(!alreadyFoundToggles.Contains(togg))
        {
            alreadyFoundToggles.Add(togg);
            togg.isNew = true;
            togg.SetExist(true);

            UpdateAlreadyFoundToggles();
            CheckNew();
        }
    }

    public void CheckNew()
    {
        // The new symbol stays visible while any found toggle is still flagged isNew.
        if (alreadyFoundToggles.Where(tog => tog.isNew && tog.alreadyFound).ToList().Count == 0)
        {
            mySymbolNew.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            mySymbolNew.GetComponent<Renderer>().enabled = true;
        }
    }

    public void CheckEmpty()
    {
        foreach(CustomToggle tog in myToggles)
        {
            // Covers every toggle, found or not: somethingLeft is true when at least one
            // myTreasures entry is non-null.
            tog.somethingLeft = !(tog.myTreasures.Where(tre => tre != null).ToList().Count == 0);
            tog.UpdateFeedbackSomethingLeft(tog.somethingLeft);
        }
    }

    #endregion
}
