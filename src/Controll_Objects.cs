using UnityEngine;
using UnityEngine.UI;

public class FenceScript : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}



/// <summary>
/// Spawns one pea, one target and any number of arrows. The newest piece follows the pointer until
/// it is pinned.
/// </summary>
public class Controller : MonoBehaviour
{
    public GameObject pea;

    public GameObject target;

    public GameObject Arrow;

    int c1 = 0;

    int c2 = 0;

    int p1 = 0;

    int p2 = 0;

    float diff;

    private GameObject g;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (g != null)
        {
            Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // p1 == 0 means the piece tracks the pointer. A left click pins it and sets p1 to 1. A
            // right click then releases it; a spawn leaves a pinned piece where it is.
            if (p1 == 0)
                g.transform.position = new Vector3(position.x, position.y, 0);

            if (Input.GetMouseButton(0) && p1 == 0)
            {
                g.transform.position = new Vector3(position.x, position.y, 0);
                p1++;
            }

            if (Input.GetMouseButton(1) && p1 == 1)
            {
                g = null;
                p1 = 0;

            }
        }

    }

    public void B1()
    {
        print("clicked");
        // c1 allows a single pea per controller. Later clicks do nothing.
        if (c1 < 1)
        {
            // Destroys a piece that is still following the pointer, so only one unplaced piece
            // exists at a time.
            if (p1 == 0) Destroy(g);
            g = (GameObject)Instantiate(pea, Vector3.zero, Quaternion.identity);
            p1 = 0;
            c1++;

        }
    }

    public void B2()
    {
        if (c2 < 1)
        {
            if (p1 == 0) Destroy(g);
            g = (GameObject)Instantiate(target, Vector3.zero, Quaternion.identity);
            p1 = 0;
            c2++;

        }
    }

    public void B3()
    {
        if (p1 == 0) Destroy(g);
        g = (GameObject)Instantiate(Arrow, Vector3.zero, Quaternion.identity);
        p1 = 0;

    }

    private void OnMouseDown()
    {
        print("Mouse drag");
        if (g == null) return;

        // diff is the x part of a unit vector, so it lies between -1 and 1. The turn is at most
        // 200 degrees per second, and its direction follows the sign.
        diff = (g.transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition)).normalized.x;
        if (diff < 0)
        {

            g.transform.RotateAround(g.transform.position, Vector3.forward, diff * 200 * Time.deltaTime);


        }
        else if (diff > 0)
        {

            g.transform.RotateAround(g.transform.position, Vector3.forward, diff * 200 * Time.deltaTime);


        }
    }
}
