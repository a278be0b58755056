/*
 * A serializable container for one level. It holds metadata such as name, creator, ratings, play
 * counts and ranks, plus the list of LevelObjectData entries that make up its layout.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class LevelObjectList {




    public int likes;
    public int numberOfPlays;
    public int numberOfPlays7;
    public int numberOfPlays1;
    public string levelName = "Doubt";
	public string creator="Melbebex";
	public string displayName="Melbebex";
	public string played = "Yes";
	public float difficulty = 1.0f;
    public float rating;
    public float rating7;
    public float rating1;
    public string type="User";
	public string status = "In progress";
	/// <summary>
	/// All three ranks default to 100000.
	/// </summary>
	public int rank1 = 100000;
	public int rank7 = 100000;
	public int rankAll = 100000;
	public string friend = "N";
	public string follower= "N";
	public string creationDateTime = string.Empty;

    /// <summary>
    /// The list is initialized so a new instance starts with an empty list rather than null.
    /// </summary>
    public List<LevelObjectData> levelObjects = new List<LevelObjectData>();
	

	
	
}
