using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for popups: any active popup freezes game time and closing the last open one resumes time.
/// </summary>
public class PopupPanel : MonoBehaviour
{
    [SerializeField] internal Button[] _closeButtons;

    private static int _openPopups;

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
        // Open popups are counted, so closing one while another is still open keeps time stopped.
        _openPopups++;
        Time.timeScale = 0;
    }

    internal virtual void OnDisable()
    {
        Debug.Log("Time.timeScale = 1;");
        if (--_openPopups == 0)
        {
            Time.timeScale = 1;
        }
    }
}
