using UnityEngine;

public class Tool : MonoBehaviour
{
    [SerializeField]
    GameObject _pref;
    [SerializeField]
    Transform _missionsContainer;
    [SerializeField]
    float _scaleFactor = 1;

    /// <summary>
    /// Editor context action. Every child of the container must carry a GameMission.
    /// </summary>
    [ContextMenu("COPY")]
    public void Copy()
    {
        foreach (Transform mapTransform in _missionsContainer)
        {
            foreach (SpawnPoint spawnPoint in mapTransform.GetComponent<GameMission>().spawnPoints)
            {
                var temp = Instantiate(_pref);
                temp.transform.localScale *= _scaleFactor;
                // Scale is set before parenting and SetParent keeps world scale, so the factor
                // holds whatever the spawn point's own scale.
                temp.transform.SetParent(spawnPoint.transform);
                temp.transform.localPosition = Vector3.zero;

                temp.transform.rotation = spawnPoint.transform.rotation;
            }
        }
    } 
}
