using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for popups: any active popup freezes game time and closing it resumes time.
/// </summary>
public class PopupPanel : MonoBehaviour
{
    [SerializeField] internal Button[] _closeButtons;

    public virtual void Open(bool show = true)
    {
        gameObject.SetActive(show);
    }
    
    internal virtual void Start()
    {
        foreach (var button in _closeButtons)
        {
            button.onClick.AddListener(() => Open(false));
        }
    }

    internal virtual void OnEnable()
    {
        Debug.Log("Time.timeScale = 0;");
        // Sets timeScale rather than counting popups, so closing any one popup resumes time even
        // if another is still open.
        Time.timeScale = 0;
    }

    internal virtual void OnDisable()
    {
        Debug.Log("Time.timeScale = 1;");
        Time.timeScale = 1;
    }
}
