using UnityEngine;

/// <summary>
/// Empty behaviour; it only marks objects of this type.
/// </summary>
public class TriangleScript : MonoBehaviour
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
