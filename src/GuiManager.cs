/*
 * Gives scene scripts one shared point of access to the race interface: labels, popups and the
 * offroad buttons. The scene's references are set in the inspector. GameManager reads them for the
 * countdown, loading screen and results, and the offroad buttons are handed to the car controller.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Управление gui
/// </summary>
public class GuiManager : MonoBehaviour
{
    [Header("Таймер")]
    public Text timeLabel;

    [Space]
    
    public Text placeLabel;

    /// <summary>
    /// Exposed read-only through CountdownLabel, which GameManager's countdown shows, updates and
    /// hides.
    /// </summary>
    [SerializeField]
    private Text _countdownLabel;

    [Header("Кнопка возврата на трассу")]
    public Button rescueButton;
        
    [Header("Попапы")]
    public PausePopup pausePopup;
    public WinPopup winPopup;
    public LosePopup losePopup;
    public InfoPopup infoPopup;
   
    [Header("Кнопки")]
    public Button pauseButton;

    [Header("Offroad Controller")] 
    public GameObject offroadGui;
    public Button lowButton;
    public Button diffButton;
    public GameObject lowOnButton;
    public GameObject lowOffButton;
    public GameObject diffLockOnButton;
    public GameObject diffLockOffButton;

    private static GuiManager _instance;

    [Header("Лоадинг")]
    [SerializeField]
    private GameObject _loading;

    public Text CountdownLabel
    {
        get { return _countdownLabel; }
    }

    public GameObject Loading
    {
        get { return _loading; }
        set { _loading = value; }
    }

    /// <summary>
    /// Awake assigns the instance. If another script reads it before Awake has run, the getter
    /// searches the scene.
    /// </summary>
    public static GuiManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GuiManager>();
            }

            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        // The buttons only forward their clicks to RescueManager and GameManager, which hold the
        // logic.
        rescueButton.onClick.AddListener(()=>
        {
            RescueManager.Instance.Rescue();
        });
            
        pauseButton.onClick.AddListener(()=>{GameManager.Instance.Pause();});
    }
}
