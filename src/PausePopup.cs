/*
 * A pause popup whose buttons go to the menu, close the popup to resume play, show a rate-us
 * message or open a settings popup. The PopupPanel base stops time while any popup is open, so
 * resuming only needs this panel to close.
 */
using UnityEngine;
using UnityEngine.UI;
public class PausePopup : PopupPanel
{
    [SerializeField] private Button _menuButton;
    [SerializeField] private Button _resumeButton;
    [SerializeField] private Button _rateUsButton;
    [SerializeField] private Button _settings;
    [SerializeField] private PopupPanel _settingsPopup;

    public PopupPanel SettingsPopup => _settingsPopup;

    internal override void Start()
    {
        base.Start();
        _menuButton.onClick.AddListener(() => GameManager.Instance.ToMenu());
        _resumeButton.onClick.AddListener(() => Open(false));
        _rateUsButton.onClick.AddListener(() => TalroDor.VSRATE.RateUsManager.self.ShowForcedRateUsMessage(true));
        _settings.onClick.AddListener(() => SettingsPopup.Open(true));
    }
}
