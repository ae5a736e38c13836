/*
 * Trigger volume that marks the current player car as being in dirt and raises the car's
 * OffroadController enter and exit events. Only colliders tagged Player count, but the state
 * changed is always that of GameManager's current player car.
 */
using UnityEngine;

public class DirtTrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// The flag is set before EnterToDirt is invoked, so listeners already see inDirt as true.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.Instance.currentPlayerCar.OffroadController.inDirt = true;
            if (GameManager.Instance.currentPlayerCar.OffroadController.EnterToDirt != null)
            {
                Debug.Log("ENTRE To DIRT");
                GameManager.Instance.currentPlayerCar.OffroadController.EnterToDirt.Invoke();
            }
        }
    }

    /// <summary>
    /// Raises EnterToDirt again only if inDirt was cleared while the car stayed inside. Setting the
    /// flag afterwards limits this to a single time.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            if (GameManager.Instance.currentPlayerCar.OffroadController.EnterToDirt != null && !GameManager.Instance.currentPlayerCar.OffroadController.inDirt)
            {
                Debug.Log("ENTRE To DIRT");
                GameManager.Instance.currentPlayerCar.OffroadController.EnterToDirt.Invoke();
            }
            GameManager.Instance.currentPlayerCar.OffroadController.inDirt = true;
        }
    }

    /// <summary>
    /// Clears the flag first, so ExitToDirt listeners see the car as out of the dirt.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            GameManager.Instance.currentPlayerCar.OffroadController.inDirt = false;
            if (GameManager.Instance.currentPlayerCar.OffroadController.ExitToDirt != null)
            {
                Debug.Log("EXIT To DIRT");
                GameManager.Instance.currentPlayerCar.OffroadController.ExitToDirt.Invoke();
            }
        }
    }
}
