/*
 * Base for menu screens: Open shows or hides its GameObject, and an optional back button calls the
 * overridable OnBackButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuScreen : MonoBehaviour
{
    [SerializeField]
    internal Button _backButton;

    internal virtual void Start()
    {
        if (_backButton != null)
        {
            _backButton.onClick.AddListener(() => { OnBackButton(); });
        }
    }

    public void Open(bool show)
    {
        gameObject.SetActive(show);
    }

    internal virtual void OnBackButton() { }

}
