/*
 * Remembers the last checkpoint the player car entered and can put the car back there. Init
 * subscribes to the car's checkpoint event, which updates lastCheckpoint; Rescue then copies that
 * checkpoint's position and rotation onto the car. Init needs GameManager's currentPlayerCar to be
 * set.
 */
using UnityEngine;

public class RescueManager : MonoBehaviour
{

    public CheckPoint lastCheckpoint;

    static RescueManager _instance;
    public static RescueManager Instance
    {
        get
        {
            // Falls back to a scene search if Awake has not yet stored the instance.
            if (_instance == null)
            {
                _instance = FindObjectOfType<RescueManager>();
            }
            return _instance;
        }
    }
    public void Init()
    {
        GameManager.Instance.currentPlayerCar.OnEnterCheckpoint += OnPlayerEnterCheckpoint;
    }
    public void Rescue()
    {
        // Before any checkpoint is entered, a rescue does nothing.
        if (lastCheckpoint == null)
        {
            return;
        }
        GameManager.Instance.currentPlayerCar.transform.position = lastCheckpoint.transform.position;
        GameManager.Instance.currentPlayerCar.transform.rotation = lastCheckpoint.transform.rotation;
        // Clearing velocity stops the car keeping its old momentum after the move.
        GameManager.Instance.currentPlayerCar.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }
    /// <summary>
    /// Whatever the playerType, the entered checkpoint becomes the rescue point.
    /// </summary>
    void OnPlayerEnterCheckpoint(CheckPoint checkpoint, PlayerType playerType)
    {
        lastCheckpoint = checkpoint;
    }

    void Awake()
    {
        _instance = this;
    }
}
