/*
 * Context-menu tool that places prefab copies along the BezierCurve on this object, each facing a
 * little further along the curve, optionally under a container.
 */
using UnityEngine;

// this script must be on the same object as BezierCurve object
[RequireComponent(typeof(BezierCurve))]
public class ObjectCreator : MonoBehaviour
{
    public GameObject objectPrefab;
    public GameObject container;
    public int step = 10;
    [ContextMenu("CREATE OBJECTS")]
    public void CreateObject()
    {
        int ix = 0;
        // Samples t = i/100 for i below 100, so step 10 gives ten objects at t 0 to 0.9 and none
        // at the curve's end; step must be positive.
        for (int i = 0; i < 100; i += step)
        {
            GameObject go = Instantiate(objectPrefab);
            go.name = objectPrefab.name + " " + ix;
            go.transform.position = GetComponent<BezierCurve>().GetPointAt(i / 100f);
            go.transform.LookAt(GetComponent<BezierCurve>().GetPointAt((i + 1) / 100f));
            if (container != null)
            {
                go.transform.SetParent(container.transform);
            }
            ix++;
        }
    }
}
