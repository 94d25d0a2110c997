using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts of the menu, indexed [list][entry] by a toggle's indexMessage. [0][24] is shown when no
/// entry is selected.
/// </summary>
public class ListMesages : MonoBehaviour
{
    public static ListMesages Instance;

    public List<string[]> listMessages = new List<string[]>();

    void Awake()
    {
        Instance = this;
    }
}
