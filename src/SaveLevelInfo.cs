using UnityEngine;
using System.IO;
using LitJson;

public class SaveLevelInfo : MonoBehaviour
{
    private JsonData objectdata;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SaveLevel( )
    {
        // FindObjectsOfType returns only active, loaded objects, so inactive ones are never
        // written.
        GameObject[] objs = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];


        foreach (GameObject i in objs)
        {
            if (i.tag == "target")
            {
                
                objectdata = JsonMapper.ToJson(i);
                // Each tagged object writes to the same path, so the file ends up holding only the
                // last match.
                System.IO.File.WriteAllText(Application.dataPath + "/a.json", objectdata.ToString());

            }

        }
        
    }
}
