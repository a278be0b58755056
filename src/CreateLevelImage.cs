/*
 * Builds a UI preview of a stored level. It reads the rows for one creator and level name from the
 * LEVEL_DETAILS table of config.db and instantiates an image from the template for each row. Each
 * image gets its sprite by object name and is laid out under this RectTransform. Sizes and
 * positions are stored in world units and are scaled by the panel's size so the layout fits the
 * panel.
 */
using UnityEngine;
using System.Data;
using UnityEngine.UI;
using System;

public class CreateLevelImage : MonoBehaviour {

	[SerializeField]
	private GameObject ImageTemplate;
	[SerializeField]
	private Sprite Brain;
	[SerializeField]
	private Sprite Target;
	[SerializeField]
	private Sprite WhiteBox;
	[SerializeField]
	private Sprite BirdCircle;
	[SerializeField]
	private Sprite BirdLine;
	[SerializeField]
	private Sprite BlackBox;
	[SerializeField]
	private Sprite Arrow;
	[SerializeField]
	private Sprite Teleport;
	
	string levelName = "AllObjects";
	string levelCreator = "CysaVo";
	SqliteDatabase sqlDB;
	float height;
	float width;
	void Start () {
		CreateImage ();

	}
	private void CreateImage(){
		
		height = GetComponent<RectTransform> ().rect.height;
		width = GetComponent<RectTransform> ().rect.width;
		
		// Maps world units to panel pixels, taking the world area as 4.8 by 8.54 units; for a 480
		// by 854 panel both factors are 100, so a sprite 1.2 units wide becomes 120 pixels.
		float multWidthBy = width / 4.8f;
		float multHeightBy = height / 8.54f;
		
		bool typeOfObject = true;
		sqlDB = new SqliteDatabase("config.db");	
		// Single quotes in the creator and level name are doubled so they stay inside the SQL
		// string literals.
		string query = "SELECT * FROM LEVEL_DETAILS WHERE   CREATOR = '"+levelCreator.Replace("'", "''")+"'" +   "    and NAME = '"+levelName.Replace("'", "''")+"'"; 
		DataTable table = sqlDB.ExecuteQuery(query);
		foreach(DataRow col in table.Rows)
		
		{
			
			typeOfObject = true;
			
			// Every row gets an image, even one whose name matches no sprite below.
			GameObject image = Instantiate(ImageTemplate) as GameObject;
			image.name = col["Object_Name"].ToString();
			RectTransform rectImage = image.GetComponent<RectTransform> ();
			rectImage.SetParent( GetComponent<RectTransform>() ) ; // setting the parent
			// setting the reference to the correct image
			if(col["Object_Name"].ToString()=="Brain"){
				
				image.GetComponent<Image> ().sprite = Brain;
				
			}
			
			else if (col["Object_Name"].ToString()=="Target"){
				
				image.GetComponent<Image> ().sprite = Target;
				
			}
			else if (col["Object_Name"].ToString()=="WhiteBox"){
				
				image.GetComponent<Image> ().sprite = WhiteBox;
				
			}
			else if (col["Object_Name"].ToString()=="BirdCircle"){
				
				image.GetComponent<Image> ().sprite = BirdCircle;
				
			}
			else if (col["Object_Name"].ToString()=="BirdLine"){
				
				image.GetComponent<Image> ().sprite = BirdLine;
				
			}
			else if (col["Object_Name"].ToString()=="BlackBox"){
				
				image.GetComponent<Image> ().sprite = BlackBox;
				
			}
			else if (col["Object_Name"].ToString()=="Arrow"){
				
				image.GetComponent<Image> ().sprite = Arrow;
				
			}
			else if(col["Object_Name"].ToString().Contains("Teleport")){
				
				image.GetComponent<Image> ().sprite = Teleport;
				
			}
			else{
				typeOfObject = false;
			}
			
			// Only recognised objects are sized and placed; others keep the template's sprite and
			// size.
			if(typeOfObject){
				
				float imageWidth = image.GetComponent<Image> ().sprite.bounds.size.x * multWidthBy;
				float imageHeight = image.GetComponent<Image> ().sprite.bounds.size.y * multHeightBy;
				rectImage.sizeDelta = new Vector2 ( imageWidth  , imageHeight ) ;
				// Scale, rotation and position are parsed from the row's text columns, and
				// positions get the same pixel factors as the sizes.
				rectImage.localScale = new Vector3 (float.Parse( col["ScaleX"].ToString()  ), float.Parse( col["ScaleY"].ToString() ), float.Parse( col["ScaleZ"].ToString() )  );
				rectImage.rotation = Quaternion.Euler(new Vector3 ( float.Parse( col["RotationX"].ToString() ),float.Parse( col["RotationY"].ToString() ), float.Parse( col["RotationZ"].ToString() ) ) );
				float xPosition = float.Parse( col["PositionX"].ToString() ) * multWidthBy;
				float yPosition = float.Parse( col["PositionY"].ToString() ) * multHeightBy;
				rectImage.anchoredPosition = new Vector2 ( xPosition , yPosition);
			}else{
				
			}
			
			
			
			
		}
	}
	// Update is called once per frame
	void Update () {
	
	}
}
