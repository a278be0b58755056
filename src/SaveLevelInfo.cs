using UnityEngine;
using System.IO;
using LitJson;

public class SaveLevelInfo : MonoBehaviour
{
    private JsonData objectdata;

    /// <summary>
    /// A game object points back at itself (transform.gameObject), so reflection can't write it:
    /// its name, tag, layer, activeSelf and transform are written instead.
    /// </summary>
    static SaveLevelInfo()
    {
        JsonMapper.RegisterExporter<GameObject>((go, w) =>
        {
            w.WriteObjectStart();
            w.WritePropertyName("name"); w.Write(go.name);
            w.WritePropertyName("tag"); w.Write(go.tag);
            w.WritePropertyName("layer"); w.Write(go.layer);
            w.WritePropertyName("activeSelf"); w.Write(go.activeSelf);
            foreach (string key in new[] { "position", "eulerAngles", "localScale" })
            {
                Vector3 v = key == "position" ? go.transform.position : key == "eulerAngles" ? go.transform.eulerAngles : go.transform.localScale;
                w.WritePropertyName(key);
                w.WriteObjectStart();
                w.WritePropertyName("x"); w.Write((double)v.x);
                w.WritePropertyName("y"); w.Write((double)v.y);
                w.WritePropertyName("z"); w.Write((double)v.z);
                w.WriteObjectEnd();
            }
            w.WriteObjectEnd();
        });
    }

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
        objectdata = new JsonData();
        objectdata.SetJsonType(JsonType.Array);

        foreach (GameObject i in objs)
        {
            if (i.tag == "target")
            {
                
                objectdata.Add(JsonMapper.ToObject(JsonMapper.ToJson(i)));
                // The file holds every tagged object found so far.
                System.IO.File.WriteAllText(Application.dataPath + "/a.json", objectdata.ToJson());

            }

        }
        
    }
}
