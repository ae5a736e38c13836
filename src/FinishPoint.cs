using UnityEngine;

/// <summary>
/// Marker component for the finish point object.
/// </summary>
public class FinishPoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
