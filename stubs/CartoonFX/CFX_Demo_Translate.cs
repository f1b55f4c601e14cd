// Stand-in for Cartoon FX's demo script CFX_Demo_Translate: moves its object each frame while
// enabled.
using UnityEngine;

public class CFX_Demo_Translate : MonoBehaviour
{
    public float speed = 30f;
    public Vector3 direction = Vector3.forward;

    void Update()
    {
        transform.position += direction * (speed * Time.deltaTime);
    }
}
