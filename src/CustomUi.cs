/*
 * Declares a serializable ValueSlider holding a CustomRotor reference; Start and Update are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomUI : MonoBehaviour
{
    #region VARIABLES

    [System.Serializable]
    public class ValueSlider
    {
        public CustomRotor myKnob;
    }

    #endregion

    #region MONOBEHAVIOR
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }


    #endregion
}
