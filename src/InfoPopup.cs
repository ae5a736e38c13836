/*
 * A popup that puts the given string into its text field; opening is left to Open.
 */
using UnityEngine;
using UnityEngine.UI;
public class InfoPopup : PopupPanel
{
    [SerializeField] private Text _textInfo;

    public void ShowInfo(string textInfo)
    {
        _textInfo.text = textInfo;
    }
}
