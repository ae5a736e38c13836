/*
 * Runs a rewarded-ad button that adds 2000 gold when GMHZ_Show reports a completed incentivized
 * view. OnEnable finds the Button, the Image and the child Text on the same object and wires the
 * click. A click asks GMHZ_Show to show the ad. Every frame, Update either hides the button while
 * the reward-spin panel is active or shows it according to ad availability. The completion handler
 * is added from Update and removed on disable or while the spin panel is open, and the subscribe
 * flag stops it being added twice.
 */
using VALRABEX.Plugins.RewardSpin;
using UnityEngine;
using UnityEngine.UI;

public class EarnButton : MonoBehaviour
{
    private Button earnButton;
    private Image earnImage;
    private Text earnText;
    private bool block;
    public bool SpinIsActive;
    public bool subscribe;

    private void Start()
    {
        block = false;
    }

    private void ChangeMoneyText()
    {
    }

    [ContextMenu("Give Reward")]
    public void GiveReward()
    {
        Debug.Log("Give Reward");
        // The reward is a fixed 2000. The gold labels are refreshed and the data saved straight
        // away, so the grant persists even if the menu closes.
        DataContainer.instance.playerData.Gold += 2000;
        MenuManager.Instance.UpdateGoldLabels();
        DataContainer.instance.SaveData.Save();
    }

    private void OnEnable()
    {
        earnButton = gameObject.GetComponent<Button>();
        earnImage = gameObject.GetComponent<Image>();
        earnText = gameObject.GetComponentInChildren<Text>();
        // OnEnable runs on every activation, so the old listeners are cleared first; otherwise one
        // click would request several ads.
        earnButton.onClick.RemoveAllListeners();
        earnButton.onClick.AddListener(EarnButtonHandler);
        Debug.Log("ENABLE");
        ChangeMoneyText();
    }

    private void Subscribe()
    {
        // Update calls Subscribe every frame. Without this guard, GiveReward would be attached
        // once per frame and one finished ad would pay out many times.
        if (subscribe)
        {
            return;
        }

        GMHZ_Show.IncentivizedComplited += GiveReward;
        subscribe = true;
    }

    private void OnDisable()
    {
        Debug.Log("DISABLE");
        Unsubscribe();
    }

    public void Unsubscribe()
    {
        GMHZ_Show.IncentivizedComplited -= GiveReward;
        subscribe = false;
    }

    public void EarnButtonHandler()
    {
        if (block)
        {
            return;
        }

        GMHZ_Show.Instance.ShowIncentivized();
        // This only lasts until the next Update, which sets interactable from
        // IncentivizedAvailable again.
        earnButton.interactable = false;
    }

    private void Update()
    {
        // The scene is searched every frame, and a RewardSpinScript must exist; in a scene without
        // one this line throws a NullReferenceException.
        var activeSpinPanel = FindObjectOfType<RewardSpinScript>().rewardSpinUIHandler.gameObject.activeSelf;

        if (activeSpinPanel)
        {
            Unsubscribe();
            earnButton.interactable = false;
            earnImage.enabled = false;
            earnButton.transform.GetChild(0).gameObject.SetActive(false);
            earnButton.transform.GetChild(1).gameObject.SetActive(false);
            earnButton.transform.GetChild(2).gameObject.SetActive(false);

            return;
        }

        Subscribe();
        if (!block)
        {
            var actv = GMHZ_Show.IncentivizedAvailable;
            earnButton.interactable = actv;
            earnImage.enabled = actv;
            earnButton.transform.GetChild(0).gameObject.SetActive(actv);
            earnButton.transform.GetChild(1).gameObject.SetActive(actv);
            earnButton.transform.GetChild(2).gameObject.SetActive(actv);
        }
        else
        {
            earnImage.enabled = false;
            earnButton.transform.GetChild(0).gameObject.SetActive(false);
            earnButton.transform.GetChild(1).gameObject.SetActive(false);
            earnButton.transform.GetChild(2).gameObject.SetActive(false);
        }
    }
}
