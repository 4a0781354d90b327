/*
 * Names the game's sound clips as string constants, in effect and music groups, and ranks them for
 * playback. GetAudioPriority is the only logic: it turns a clip name into a priority level from 1
 * to 6. Callers should pass one of these constants, because the switch matches exact,
 * case-sensitive strings. Effects rank 1 to 5 and both music tracks rank 6.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioNames : MonoBehaviour
{

	//FX
	public const string materialFly = "MaterialFly";
	public const string coinsFly = "CoinsFly";
	public const string experienceFly = "ExperienceFly";
	public const string treasureCollect =  "TreasureCollect";
	public const string water = "Water";
	public const string plant = "Plant";
	public const string building = "FinishBuilding";
	public const string openWindow = "WindowOpen";
	public const string closeWindow = "WindowClose";
	public const string click = "Click";
	public const string arrowClick = "ArrowClick";
	public const string clickEmptyPlace = "EmptySpaceClick";
	public const string questBegin = "NewQuest";
	public const string questEnd = "QuestDone";
	public const string newLevel = "LevelUp";
	public const string sceneItem = "ItemWow";

	//MUSIC
	public const string mainMusic = "MainMusic";
	public const string birdsForest = "BirdsSong";

	//------------------
	private static Dictionary<string,int> ale;

	/// <summary>
	/// Groups names by rank: material, coin and experience flights 1; collecting, water, plant and
	/// building 2; window open and close 3; clicks and quest start 4; quest end, level up and scene
	/// item 5; music 6.
	/// </summary>
	public int GetAudioPriority(string audioName)
	{
		switch ( audioName )
		{
		case AudioNames.materialFly: return 1;
		case AudioNames.coinsFly: return 1;
		case AudioNames.experienceFly: return 1;
		case AudioNames.treasureCollect: return 2;
		case AudioNames.water: return 2;
		case AudioNames.plant: return 2;
		case AudioNames.building: return 2;
		case AudioNames.openWindow: return 3;
		case AudioNames.closeWindow: return 3;
		case AudioNames.click: return 4;
		case AudioNames.arrowClick: return 4;
		case AudioNames.clickEmptyPlace: return 4;
		case AudioNames.questBegin: return 4;
		case AudioNames.questEnd: return 5;
		case AudioNames.newLevel: return 5;
		case AudioNames.sceneItem: return 5;
		case AudioNames.mainMusic: return 6;
		case AudioNames.birdsForest: return 6;
		// Any name not listed, including null or a misspelled clip name, gets 0, below every known
		// clip.
		default: return 0;
		}
	}
}
