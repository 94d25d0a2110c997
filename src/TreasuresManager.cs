using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps which treasure of each kind is caught, one bool per treasure of World's list of that kind,
/// in the list's order. The kind is the TypeTreasure value: A 0, B 1, C 2, D 3.
/// </summary>
public class TreasuresManager : MonoBehaviour {

    public static TreasuresManager Instance;

    public bool[] statesTreasuresA;
    public bool[] statesTreasuresB;
    public bool[] statesTreasuresC;
    public bool[] statesTreasuresD;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// States are the saved strings, "1" for caught. A saved list longer than the scene's list is
    /// cut; a shorter one leaves the remaining treasures uncaught.
    /// </summary>
    public void GenerateStatesTreasures(int kind, string[] states)
    {
        List<Treasure> listTreasures = GetListTreasures(kind);

        bool[] statesTreasures = new bool[listTreasures.Count];
        for (int i = 0; i < statesTreasures.Length && i < states.Length; i++)
        {
            statesTreasures[i] = states[i] == "1";
        }

        switch (kind)
        {
            case 0:
                statesTreasuresA = statesTreasures;
                break;
            case 1:
                statesTreasuresB = statesTreasures;
                break;
            case 2:
                statesTreasuresC = statesTreasures;
                break;
            case 3:
                statesTreasuresD = statesTreasures;
                break;
        }

        // The states array must exist before catching, because CatchTreasure writes back to it.
        for (int i = 0; i < listTreasures.Count; i++)
        {
            listTreasures[i].indexInList = i;

            if (statesTreasures[i] == true)
            {
                listTreasures[i].CatchTreasure(true);
            }
        }
    }

    public void UpdateStateList(int kind, int indexInList)
    {
        switch (kind)
        {
            case 0:
                statesTreasuresA[indexInList] = true;
                break;
            case 1:
                statesTreasuresB[indexInList] = true;
                break;
            case 2:
                statesTreasuresC[indexInList] = true;
                break;
            case 3:
                statesTreasuresD[indexInList] = true;
                break;
        }
    }

    List<Treasure> GetListTreasures(int kind)
    {
        List<Treasure> listTreasures = new List<Treasure>();
        switch (kind)
        {
            case 0:
                listTreasures.AddRange(World.Instance.listTreasuresA);
                break;
            case 1:
                listTreasures.AddRange(World.Instance.listTreasuresB);
                break;
            case 2:
                listTreasures.AddRange(World.Instance.listTreasuresC);
                break;
            case 3:
                listTreasures.AddRange(World.Instance.listTreasuresD);
                break;
        }
        return listTreasures;
    }
}
