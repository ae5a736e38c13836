/*
 * Activates the current mission's object and keeps the guide arrow aimed at the mission's next
 * checkpoint each frame.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Менеджер для миссий
/// </summary>
public class MissionManager : MonoBehaviour 
{
    public List<GameMission> gameMissions;

    public GameMission currentMission;
    
    public int currentCheckpoint;

    private static MissionManager _instance;

    /// <summary>
    /// Инстанс
    /// </summary>
    public static MissionManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MissionManager>();
            }

            return _instance;
        }
    }
    
    /// <summary>
    /// Инициализация
    /// </summary>
    public void Init()
    {
        // CurrentMission is used as a zero-based index into gameMissions, so the list needs one
        // entry per mission.
        currentMission = gameMissions[DataContainer.instance.playerData.CurrentMission];
        currentMission.gameObject.SetActive(true);
    }

    private void Awake()
    {
        _instance = this;
    }

    private void Update()
    {
        if (currentMission != null)
        {
            // Once currentCheckpoint reaches the checkpoint count, the arrow stops turning and
            // keeps its last direction.
            if (currentCheckpoint < currentMission.checkPoints.Count)
            {
                GameManager.Instance.arrow.transform.LookAt(currentMission.checkPoints[currentCheckpoint].gameObject.transform);
            }
        }
    }
}
