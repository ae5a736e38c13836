using UnityEngine;

/// <summary>
/// Менедж звуков
/// </summary>
public class AudioManager : MonoBehaviour
{
    // Use this for initialization
    void Start () {
		
    }
	
    // Update is called once per frame
    void Update () {
		
    }
}
