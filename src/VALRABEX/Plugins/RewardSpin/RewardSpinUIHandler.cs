/*
 * Drives the reward wheel UI. Init wires the open and spin buttons and shows or enables them
 * according to RewardSpinScript.instance.AdsAvailable. A spin click disables the button and asks
 * GMHZ_Show for an incentivized ad; once subscribed, a completed ad starts SpinWheel and an
 * incomplete one reruns InitSpin. SpinWheel then calls SpinCompleted and AddMoney, which show the
 * win or lose popup and pass the reward count to DiscountEnabled listeners before saving. Update
 * retries the event subscription every frame until it succeeds, and OnDisable drops it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VALRABEX.Plugins.RewardSpin
{
    public class RewardSpinUIHandler : MonoBehaviour
    {
        [Header("Кнопка колеса фортуны")]
        public Button spinWheelBtn;

        [Header("Деньги")]
        public Text moneyText;

        [Header("Кнопка вращения")]
        public Button spinBtn;

        [Header("Главная панель")]
        public GameObject panel;

        [Header("Окно выйгрыша")]
        public GameObject popupWin;

        public Text textTitle;

        public Text textCount;
        public string[] formatTitle;

        [Header("Окно проигрыша")]
        public GameObject popupLose;

        [Header("Звук монет")]
        public AudioSource soundCoins;

        private static RewardSpinUIHandler _instance;

        /// <summary>
        /// Finds a handler in the scene on first access, or again after the cached one is
        /// destroyed, because Unity objects test false once destroyed.
        /// </summary>
        public static RewardSpinUIHandler instance
        {
            get
            {
                if (!_instance)
                    _instance = FindObjectOfType<RewardSpinUIHandler>();
                return _instance;
            }
            set => _instance = value;
        }

        /// <summary>
        /// Becomes true once the GMHZ_Show events are hooked; while it is false, Update calls
        /// Subscribe each frame.
        /// </summary>
        public bool _subscribe;
        /// <summary>
        /// Receives the won percentage from AddMoney; SetDiscount skips the call when nothing is
        /// attached.
        /// </summary>
        public Action<int> DiscountEnabled;
        /// <summary>
        /// RewardSpinScript.instance must already exist, since AdsAvailable decides button
        /// visibility and interactability; unassigned buttons are skipped.
        /// </summary>
        public void Init()
        {
            if (spinWheelBtn)
            {
                spinWheelBtn.onClick.AddListener(InitSpin);
                spinWheelBtn.gameObject.SetActive(RewardSpinScript.instance.AdsAvailable);
            }
            if (spinBtn)
            {
                spinBtn.onClick.AddListener(OnClickSpin);
                spinBtn.interactable = RewardSpinScript.instance.AdsAvailable;
            }
        }

        void Subscribe()
        {
            if (_subscribe) return;
            // If any EarnButton has subscribe set, returns without hooking, so the attempt repeats
            // on the next Update.
            var earnButtons = FindObjectsOfType<EarnButton>();
            foreach (var earnButton in earnButtons)
            {
                if (earnButton.subscribe)
                {
                    return;
                }
            }
            GMHZ_Show.IncentivizedComplited += ActivateSpin;
            GMHZ_Show.IncentivizedIncomplited += InitSpin;
            _subscribe = true;
            Debug.Log("РУЛЕТКА ПОДПИСКА");
            // After hooking, clears the subscribe flag on one EarnButton found in the scene.
            FindObjectOfType<EarnButton>().subscribe = false;
            return;
        }

        private void Unsubscribe()
        {
            Debug.Log("РУЛЕТКА ОТПИСКА");
            _subscribe = false;
            GMHZ_Show.IncentivizedComplited -= ActivateSpin;
            GMHZ_Show.IncentivizedIncomplited -= InitSpin;
        }

        private void OnDisable()
        {
            _subscribe = false;
            Unsubscribe();
        }

        void Update()
        {
            if (!_subscribe)
                Subscribe();
        }
        void InitSpin()
        {

            // Runs from the wheel button and from an incomplete ad: shows the panel, restarts the
            // ad check and resets the chosen item to 0.
            SetActive(true);
            RewardSpinScript.instance.StartCheckAds();
            RewardSpinScript.instance.itemNumber = 0;
        }

        public void OnClickSpin()
        {
            // Disabled so that a second click cannot request another ad while this one runs.
            spinBtn.interactable = false;
            GMHZ_Show.Instance.ShowIncentivized();
        }

        public void OnCloseClick()
        {
            SetActive(false);
        }

        [ContextMenu("ActivateSpin")]
        public void ActivateSpin()
        {
            Debug.Log("ACTIVATE");
            SpinWheel.instance.StartSpin();
        }

        /// <summary>
        /// SpinWheel calls this after storing itemNumber, so both values are read from
        /// RewardSpinScript here.
        /// </summary>
        public void SpinCompleted()
        {
            RewardSpinScript.instance.StartCheckAds();
            SetReward(RewardSpinScript.instance.itemNumber, RewardSpinScript.instance.rewardCount);
        }

        public void AddMoney(int count)
        {
            SetDiscount(count);
            DataContainer.instance.SaveData.Save();
        }

        void SetDiscount(int discountValue)
        {
            if (DiscountEnabled != null)
            {
                DiscountEnabled(discountValue);
            }
        }

        public void SetReward(int idItem, int count)
        {
            // Zero shows the lose popup; any other count, such as 15, writes "You won 15%
            // discount" and "15%" into the win popup and plays the coin sound.
            if (count == 0)
            {
                popupWin.SetActive(false);
                popupLose.SetActive(true);
            }
            else
            {
                int indexFormat = 0;
                if (idItem > 0 && idItem < RewardSpinScript.instance.spinWheelSetup.rewardsList.Length)
                    indexFormat = 1;
                Debug.Log($"You won {count}% discount");
                textTitle.text = $"You won {count}% discount";
                textCount.text = count + "%";
                popupWin.SetActive(true);
                popupLose.SetActive(false);
                soundCoins.Play();
            }
        }

        /// <summary>
        /// Closing takes two steps: while either popup is open, the first close hides only the
        /// popups, and a second close hides the panel.
        /// </summary>
        public void SetActive(bool active)
        {
            if (active)
            {
                panel.SetActive(true);
            }
            else
            {
                if (popupWin.activeSelf || popupLose.activeSelf)
                {
                    popupWin.SetActive(false);
                    popupLose.SetActive(false);
                }
                else
                {
                   
                    panel.SetActive(false);
                }
            }
        }
    }
}
