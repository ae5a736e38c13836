/*
 * Context-menu tool that puts a copy of _pref under every spawn point of each GameMission directly
 * under _missionsContainer, at the spawn point's origin and rotation.
 */
using UnityEngine;

public class Tool : MonoBehaviour
{
    [SerializeField]
    GameObject _pref;
    [SerializeField]
    Transform _missionsContainer;
    [SerializeField]
    float _scaleFactor = 1;

    [ContextMenu("COPY")]
    public void Copy()
    {
        foreach (Transform mapTransform in _missionsContainer)
        {
            foreach (SpawnPoint spawnPoint in mapTransform.GetComponent<GameMission>().spawnPoints)
            {
                var copy = Instantiate(_pref);
                // The copy is scaled before parenting; SetParent keeps the world transform, so the
                // spawn point's own scale does not change the copy's size.
                copy.transform.localScale *= _scaleFactor;
                copy.transform.SetParent(spawnPoint.transform);
                copy.transform.localPosition = Vector3.zero;

                copy.transform.rotation = spawnPoint.transform.rotation;
            }
        }
    } 
}
