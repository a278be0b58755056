/*
 * On start, reads a JSON level description from a file and spawns a copy of the matching prefab
 * for each object name listed under LevelObjects.
 */
using UnityEngine;
using System.IO;
using LitJson;

	public class LevelLoaderController : MonoBehaviour
	{
		[SerializeField] private GameObject brain;
		[SerializeField] private GameObject brainText;
		private string jsonString;
		private JsonData itemData;
		private GameObject id;
		private GameObject id1;

		void Start()
		{
			ReadJson();
		}

		void LoadLevel()
		{
			GameObject temp = (GameObject) Instantiate(brain, Vector3.zero, Quaternion.identity);
			temp.transform.localScale = new Vector3(2, 2, 2);
		}

		private void ReadJson(){

			// File.ReadAllText throws if the file is absent, so Start ends with nothing spawned.
			jsonString = File.ReadAllText(Application.dataPath + "/GameTemplate/Resources/LevelLoaderTest.json");
			itemData = JsonMapper.ToObject(jsonString);

			for(int i = 0; i < itemData["LevelObjects"].Count; i++)
			{
				// Names other than "Brain" and "BrainText" are skipped. Each match spawns another
				// copy, and id or id1 keeps only the latest one.
				if(itemData["LevelObjects"][i]["ObjectName"].ToString() == "Brain"){
					id = (GameObject) Instantiate(brain, Vector3.zero, Quaternion.identity);
				}
				else if(itemData["LevelObjects"][i]["ObjectName"].ToString() == "BrainText"){
					id1 = (GameObject) Instantiate(brainText, new Vector3(6,7,0), Quaternion.identity);
				}
			}


		}

}
