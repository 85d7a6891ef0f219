using System;
using UnityEngine;

public class RankingScript : MonoBehaviour {
	private const int NUM_SCORES=10;
	private int[] scores;

	void Start(){
	}

	void Update(){
	}

	void CreateEmptyRanking(){
		PlayerPrefs.SetInt("position_1",0);
		PlayerPrefs.SetInt("position_2",0);
		PlayerPrefs.SetInt("position_3",0);
		PlayerPrefs.SetInt("position_4",0);
		PlayerPrefs.SetInt("position_5",0);
		PlayerPrefs.SetInt("position_6",0);
		PlayerPrefs.SetInt("position_7",0);
		PlayerPrefs.SetInt("position_8",0);
		PlayerPrefs.SetInt("position_9",0);
		PlayerPrefs.SetInt("position_10",0);
	}

	public void LoadRanking(){
		//Look for a previously generated ranking
		if(!(PlayerPrefs.HasKey("position_1"))){
			//If there is no previous ranking saved, create an empty ranking
			CreateEmptyRanking();
		}
		//Load the ranking for the variable scores
		scores=new int[NUM_SCORES + 1];
		scores[0]=PlayerPrefs.GetInt("position_1");
		scores[1]=PlayerPrefs.GetInt("position_2");
		scores[2]=PlayerPrefs.GetInt("position_3");
		scores[3]=PlayerPrefs.GetInt("position_4");
		scores[4]=PlayerPrefs.GetInt("position_5");
		scores[5]=PlayerPrefs.GetInt("position_6");
		scores[6]=PlayerPrefs.GetInt("position_7");
		scores[7]=PlayerPrefs.GetInt("position_8");
		scores[8]=PlayerPrefs.GetInt("position_9");
		scores[9]=PlayerPrefs.GetInt("position_10");
	}

	public void SaveRanking(){
		//Save scores ranking in PlayerPrefs
		PlayerPrefs.SetInt("position_1",scores[0]);
		PlayerPrefs.SetInt("position_2",scores[1]);
		PlayerPrefs.SetInt("position_3",scores[2]);
		PlayerPrefs.SetInt("position_4",scores[3]);
		PlayerPrefs.SetInt("position_5",scores[4]);
		PlayerPrefs.SetInt("position_6",scores[5]);
		PlayerPrefs.SetInt("position_7",scores[6]);
		PlayerPrefs.SetInt("position_8",scores[7]);
		PlayerPrefs.SetInt("position_9",scores[8]);
		PlayerPrefs.SetInt("position_10",scores[9]);
	}

	public int GetWorstScore(){
		//Retrun worst score of the ranking
		return scores[NUM_SCORES - 1];
	}

	public void InsertNewScore(int newScore,bool win){
		//Add the new score to the ranking and sort it
		scores[NUM_SCORES]=newScore;
		Array.Sort(scores);
		//Invert array
		Array.Reverse(scores);
		//Search the new score to its new position
		int position=Array.LastIndexOf(scores,newScore);
		//Save the new score position
		PlayerPrefs.SetInt("markedPosition",position);
		//Save win result
		if(win){
			PlayerPrefs.SetInt("win",1);
		}
		else{
			PlayerPrefs.SetInt("win",0);
		}
	}

	public int GetScore(int position){
		//Return score with the received position as a parameter
		return scores[position];
	}

	public int GetMarkedPosition(){
		int x=-1;
		//If there is a new score in the ranking, return its position
		if(IsMarkedPosition()){
			x=PlayerPrefs.GetInt("markedPosition");
		}
		return x;
	}

	public bool IsMarkedPosition(){
		bool x=false;
		if(PlayerPrefs.HasKey("markedPosition")){
			x=true;
		}
		return x;
	}

	public void DeleteMarkedPosition(){
		if(PlayerPrefs.HasKey("markedPosition")){
			PlayerPrefs.DeleteKey("markedPosition");
		}
	}
}
