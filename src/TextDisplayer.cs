/*
 * One scene-wide instance, set in Awake, lets any script replace the label's whole text with a new
 * message.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's message area.
/// </summary>
public class TextDisplayer : MonoBehaviour
{
    public static TextDisplayer Instance;

    public Text myText;

    void Awake()
    {
        Instance = this;
    }

    public void SetNewMessage(string message)
    {
        myText.text = message;
    }
}
