/*
 * Lets the player choose between steering-wheel and arrow controls inside a popup. Each button's
 * click passes the new control type to GameManager and then swaps the images on both options to
 * mark the one chosen. Opening and closing come from the PopupPanel base.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChooseSteering : PopupPanel
{
    [SerializeField] private Button _drivingWheel;
    [SerializeField] private Button _arrows;

    [SerializeField] private Image[] _wheelImages;
    [SerializeField] private Image[] _arrowsImages;

    private void Awake()
    {
        _drivingWheel.onClick.AddListener(() =>
        {
            GameManager.Instance.ChangeSteering(GameManager.ControlType.SteeringWheel);

            SwitchImages(GameManager.ControlType.SteeringWheel);
        });
        _arrows.onClick.AddListener(() =>
        {
            GameManager.Instance.ChangeSteering(GameManager.ControlType.Arrows);

            SwitchImages(GameManager.ControlType.Arrows);
        });
    }

    internal override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Each array needs at least two entries. Index 0 is the selected look and index 1 the
    /// unselected look, so the chosen option shows entry 0 and the other option shows entry 1.
    /// </summary>
    private void SwitchImages(GameManager.ControlType type)
    {
        switch (type)
        {
            case GameManager.ControlType.SteeringWheel:
                _wheelImages[0].enabled = true;
                _wheelImages[1].enabled = false;
                _arrowsImages[0].enabled = false;
                _arrowsImages[1].enabled = true;
                break;
            case GameManager.ControlType.Arrows:
                _wheelImages[0].enabled = false;
                _wheelImages[1].enabled = true;
                _arrowsImages[0].enabled = true;
                _arrowsImages[1].enabled = false;
                break;
            default:
                // Only the two control types handled above are accepted; any other value throws
                // here, after GameManager has already been switched.
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }
}
