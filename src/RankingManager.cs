/*
 * Keeps the game's persistent save: rankings, play statistics, spell card history, settings and
 * key bindings. SaveData holds these values twice, as multi-dimensional object arrays for use in
 * game and as flat typed arrays for JSON. GetSaveData decodes the file through MyBase64str and
 * JsonUtility, then unflattens it; SetSaveData flattens, encodes and overwrites the file. Ranking
 * work uses a 10-by-6 copy of one table: GetRanking fills it, and SetRanking inserts a score and
 * either saves at once or starts the SaveRanking name-entry coroutine, which saves when entry
 * ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class SaveData
{
	/// <summary>
	/// JsonUtility does not serialize multidimensional arrays, so the flat arrays below carry the
	/// same values in nested-loop order. That gives 4*8*10 = 320 ranking rows, 2*81 = 162 history
	/// entries and 4*8 = 32 statistics rows. Ranking columns are name, score, date and three shot
	/// ids; the statistics columns are time, plays and clears.
	/// </summary>
	public object[,,,] ranking = new object[4, 8, 10, 6];
	public object[,,] spellCardHistory = new object[2, 81, 2];
	public object[,,] otherData = new object[4, 8, 3];
	public string memo = "";
	public string[] saveRanking_name = new string[320];
	public int[] saveRanking_score = new int[320];
	public string[] saveRanking_date = new string[320];
	public int[] saveRanking_shotA = new int[320];
	public int[] saveRanking_shotB = new int[320];
	public int[] saveRanking_bomb = new int[320];
	public int[] saveSpellCardHistory_challenge = new int[162];
	public int[] saveSpellCardHistory_get = new int[162];
	public int[] saveOtherData_time = new int[32];
	public int[] saveOtherData_play = new int[32];
	public int[] saveOtherData_clear = new int[32];
	public int[] config = new int[4];
	public string[] keyConfig = new string[10];
	public int[] shot = new int[4];
	public string[] lastName = new string[8];
}

public class RankingManager : MonoBehaviour
{
	/// <summary>
	/// Holds the working copy of the one table that GetRanking or DisplayRanking selected;
	/// SetRanking and SaveRanking edit it and copy it back into save.
	/// </summary>
	public object[,] ranking;
	string filePath;
	SaveData save;
	public MyBase64str myBase64Str;//MyBase64str を格納  
	public string saveStr;//復元した文字列を格納
	public string rankingName = "ーーーーーーーー";
	/// <summary>
	/// Gives the default scores for the 10 places of a new table, highest first.
	/// </summary>
	public int[] rankingScore = new int[] {100000, 90000, 80000, 70000, 60000, 50000, 40000, 30000, 20000, 10000};
	public string rankingDate = "----/--/-- --:--";
	public string[] shotName = new string[] {"A", "B", "C", "D", "E", "F", "G", "H"};
	public AllManager allManager;
	KeyTable keyTable;

	/// <summary>
	/// GetSaveData calls this itself while filePath is null, so loading works even before Unity has
	/// run Start.
	/// </summary>
	public void Start ()
	{
		filePath = Application.persistentDataPath + "/savedata.dat";
		keyTable = new KeyTable ();
		myBase64Str = new MyBase64str("UTF-8");
	}

	public void GetSaveData ()
	{
		if (filePath == null)
			Start ();

		Debug.Log (filePath);

		// Rebuilds the nested arrays from the flat ones by walking the same loop order that
		// SetSaveData writes, so flat index n always maps to the same cell both ways.
		if (File.Exists (filePath))
		{
			string newSaveStr;
			StreamReader reader = new StreamReader (filePath);
			saveStr = reader.ReadToEnd ();
			newSaveStr = myBase64Str.Decode(saveStr);
			reader.Close ();

			save = JsonUtility.FromJson<SaveData> (newSaveStr);
			int rankingIndex = 0;
			int otherDataIndex = 0;
			int spellCardIndex = 0;

			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					for (int k = 0; k < 10; k++)
					{
						save.ranking[i, j, k, 0] = save.saveRanking_name[rankingIndex];
						save.ranking[i, j, k, 1] = save.saveRanking_score[rankingIndex];
						save.ranking[i, j, k, 2] = save.saveRanking_date[rankingIndex];
						save.ranking[i, j, k, 3] = save.saveRanking_shotA[rankingIndex];
						save.ranking[i, j, k, 4] = save.saveRanking_shotB[rankingIndex];
						save.ranking[i, j, k, 5] = save.saveRanking_bomb[rankingIndex];
						rankingIndex++;
					}

					save.otherData[i, j, 0] = save.saveOtherData_time[otherDataIndex];
					save.otherData[i, j, 1] = save.saveOtherData_play[otherDataIndex];
					save.otherData[i, j, 2] = save.saveOtherData_clear[otherDataIndex];
					otherDataIndex++;
				}
			}

			for (int i = 0; i < 2; i++)
			{
				for (int j = 0; j < 81; j++)
				{
					save.spellCardHistory[i, j, 0] = save.saveSpellCardHistory_challenge[spellCardIndex];
					save.spellCardHistory[i, j, 1] = save.saveSpellCardHistory_get[spellCardIndex];
					spellCardIndex++;
				}
			}

			// Pushes the settings, two sets of five key bindings (strings turned into key codes by
			// KeyTable), and the last difficulty and shot choice into allManager.
			allManager.config_size = save.config[0];
			allManager.spellCard = save.config[1];
			allManager.bgm_sound = save.config[2];
			allManager.se_sound = save.config[3];
			int keyIndex = 0;

			for (int i = 0; i < 2; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					allManager.keyConfig[i, j] = keyTable.GetKeyCode (save.keyConfig[keyIndex]);
					keyIndex++;
				}
			}

			allManager.difficulty = save.shot[0];
			allManager.shotId = new int[] {save.shot[1], save.shot[2], save.shot[3]};
		}
		else
		{
			// With no file, builds defaults in memory only; nothing is written until SetSaveData,
			// and allManager keeps its current settings. Every table gets 10 placeholder rows with
			// scores from 100000 down to 10000 and shot columns 0, 0, 4.
			save = new SaveData ();
			save.ranking = new object[4, 8, 10, 6];
			save.spellCardHistory = new object[2, 81, 2];
			save.otherData = new object[4, 8, 3];

			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					for (int k = 0; k < 10; k++)
					{
						save.ranking[i, j, k, 0] = rankingName;
						save.ranking[i, j, k, 1] = rankingScore[k];
						save.ranking[i, j, k, 2] = rankingDate;
						save.ranking[i, j, k, 3] = 0;
						save.ranking[i, j, k, 4] = 0;
						save.ranking[i, j, k, 5] = 4;
					}

					save.otherData[i, j, 0] = 0;
					save.otherData[i, j, 1] = 0;
					save.otherData[i, j, 2] = 0;
				}
			}

			for (int i = 0; i < 2; i++)
			{
				for (int j = 0; j < 81; j++)
				{
					save.spellCardHistory[i, j, 0] = 0;
					save.spellCardHistory[i, j, 1] = 0;
				}
			}
		}
	}

	/// <summary>
	/// Requires save to exist, so GetSaveData must have run. The casts expect every cell to hold a
	/// string or int as the loaders and the ranking code write them.
	/// </summary>
	public void SetSaveData ()
	{
		string json;
		int rankingIndex = 0;
		int otherDataIndex = 0;
		int spellCardIndex = 0;

		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 8; j++)
			{
				for (int k = 0; k < 10; k++)
				{
					save.saveRanking_name[rankingIndex] = (string)save.ranking[i, j, k, 0];
					save.saveRanking_score[rankingIndex] = (int)save.ranking[i, j, k, 1];
					save.saveRanking_date[rankingIndex] = (string)save.ranking[i, j, k, 2];
					save.saveRanking_shotA[rankingIndex] = (int)save.ranking[i, j, k, 3];
					save.saveRanking_shotB[rankingIndex] = (int)save.ranking[i, j, k, 4];
					save.saveRanking_bomb[rankingIndex] = (int)save.ranking[i, j, k, 5];
					rankingIndex++;
				}

				save.saveOtherData_time[otherDataIndex] = (int)save.otherData[i, j, 0];
				save.saveOtherData_play[otherDataIndex] = (int)save.otherData[i, j, 1];
				save.saveOtherData_clear[otherDataIndex] = (int)save.otherData[i, j, 2];
				otherDataIndex++;
			}
		}

		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 81; j++)
			{
				save.saveSpellCardHistory_challenge[spellCardIndex] = (int)save.spellCardHistory[i, j, 0];
				save.saveSpellCardHistory_get[spellCardIndex] = (int)save.spellCardHistory[i, j, 1];
				spellCardIndex++;
			}
		}

		save.config[0] = allManager.config_size;
		save.config[1] = allManager.spellCard;
		save.config[2] = allManager.bgm_sound;
		save.config[3] = allManager.se_sound;
		int keyIndex = 0;

		for (int i = 0; i < 2; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				save.keyConfig[keyIndex] = keyTable.GetKeyString (allManager.keyConfig[i, j]);
				keyIndex++;
			}
		}

		// Stores the difficulty and the three shot ids in the order GetSaveData reads back.
		save.shot = new int[] {allManager.difficulty, allManager.shotId[0], allManager.shotId[1], allManager.shotId[2]};
		json = JsonUtility.ToJson (save);

		saveStr = myBase64Str.Encode(json);
		
		StreamWriter writer = new StreamWriter (filePath);
		writer.Write (saveStr);
		writer.Flush ();
		writer.Close ();
	}

	/// <summary>
	/// Loads the save on first use. SetRanking compares against the copy made here, so call this
	/// first with the same difficulty and spellCard.
	/// </summary>
	public void GetRanking (int difficulty, int spellCard)
	{
		if (save == null)
			GetSaveData ();
		
		ranking = new object[10, 6];
		
		for (int i = 0; i < 10; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				ranking[i, j] = save.ranking[difficulty, spellCard, i, j];
			}
		}
	}

	/// <summary>
	/// Inserts newScore by carrying a row down the table: once the carried row beats row i, the two
	/// swap, so each lower row moves down one place and the tenth drops out. For example, with the
	/// default table, 85000 stays behind rows 0-1, swaps in at i=2, carries 80000 onward, and 10000
	/// falls off. A tie does not beat a row, so a new score goes below equal scores.
	/// </summary>
	public void SetRanking (int difficulty, int spellCard, int newScore, RankingSet rankingSet, int[] shotID)
	{
		//最新状態の時刻と日付のデータを作る
		string date = DateTime.Now.Year.ToString ("0000") + "/" + DateTime.Now.Month.ToString ("00") + "/" + DateTime.Now.Day.ToString ("00") + " " + DateTime.Now.Hour.ToString ("00") + ":" + DateTime.Now.Minute.ToString ("00");
		//今回のスコアが記録されたか
		bool newRecord = false;
		//プレイヤーネーム初期値
		string playerName = "";
		//記録順、また、滑り込めなかった場合は11を入れている
		int newOrder = 11;
		//スコア記録に用いる
		object[] newData = new object[]{playerName, newScore, date, shotID[0], shotID[1], shotID[2]};

		for (int i = 0; i < 10; i++)
		{
			if ((int)newData[1] > (int)ranking[i, 1])
			{
				//プレイヤーネームの入力
				if (!newRecord)
				{
					newOrder = i;
					newRecord = true;
				}

				for (int j = 0; j < 6; j++)
				{
					object newWaitData = ranking[i, j];
					ranking[i, j] = newData[j];
					newData[j] = newWaitData;
				}
			}

			// Refreshes each row's text inside the same pass, so the display shows the shifted
			// table.
			rankingSet.rankingObject[i, 1].GetComponent<Text> ().text = "" + ranking[i, 0];
			rankingSet.rankingObject[i, 2].GetComponent<Text> ().text = "" + ranking[i, 1];
			rankingSet.rankingObject[i, 3].GetComponent<Text> ().text = "" + ranking[i, 2];
			rankingSet.rankingObject[i, 4].GetComponent<Text> ().text = shotName[(int)ranking[i, 3]] + "+" + 
																		shotName[(int)ranking[i, 4]] + "+" + 
																		shotName[(int)ranking[i, 5]];
		}

		rankingSet.rankingParent.SetActive (true);

		// A placing score waits for name entry before saving. Otherwise the table, left unchanged,
		// is copied back and saved, and the flag is set at once.
		if (newOrder < 10)
			StartCoroutine (SaveRanking (rankingSet, newOrder, difficulty, spellCard));
		else
		{
			rankingSet.SetRankingFlag ();

			for (int i = 0; i < 10; i++)
			{
				for (int j = 0; j < 6; j++)
				{
					save.ranking[difficulty, spellCard, i, j] = ranking[i, j];
				}
			}

			SetSaveData ();
		}
	}

	/// <summary>
	/// Runs name entry on the 91-key keyboard, laid out as 7 rows of 13. Entering keys 0-87 types
	/// that key's text, 88 types a full-width space, 89 deletes, and 90 confirms. The cancel key
	/// also acts as delete. Each pass waits for a confirm-key release and then applies one action.
	/// </summary>
	IEnumerator SaveRanking (RankingSet rankingSet, int rank, int difficulty, int spellCard)
	{
		rankingSet.rankingFlag = false;
		rankingSet.inputField = rankingSet.rankingObject[rank, 1];
		string newName = "";
		int index = 0;
		int waitTime = 0;
		float horizontal = 0;
		float vertical = 0;
		int number = 0;
		string[] characters = new string[8];//入力状態 8文字分
		// Restores the previous name by copying slots until the first null or empty one; number
		// becomes that slot, or 8 when all eight are filled.
		for (int i = 0; i < 9; i++)
		{
			if (i == 8 || save.lastName[i] == null ||save.lastName[i] == "")
			{
				number = i;
				break;
			}
			else
				characters[i] = save.lastName[i];
		}

		while (!rankingSet.rankingFlag)
		{
			//入力ワードを作成
			if (number < 8)
				characters[number] = "<color=#ffffff>_</color>";

			newName = characters[0] + characters[1] + characters[2] + characters[3] + characters[4] + characters[5] + characters[6] + characters[7];
			rankingSet.rankingObject[rank, 1].GetComponent<Text> ().text = newName;
			rankingSet.SetColor (index);

			int enter = index;

			while (!Input.GetKeyUp (allManager.keyConfig[0, 0]) && !Input.GetKeyUp (allManager.keyConfig[1, 0]) && !Input.GetKeyUp (KeyCode.Return) || index < 0)
			{
				float beforeHorizontal = horizontal;
				float beforeVertical = vertical;
				horizontal = Input.GetAxis ("Horizontal");
				vertical = Input.GetAxis ("Vertical");

				if (waitTime > 0)
				{
					if (horizontal == 0 && vertical == 0)
						waitTime = 0;
					else
						waitTime--;
				}

				yield return null;

				// Moves the cursor when an axis stays pushed and waitTime is 0. Holding a
				// direction repeats every 6 frames, and releasing both axes clears the wait so the
				// next push moves at once.
				if (Mathf.Abs (vertical) >= Mathf.Abs (beforeVertical) && vertical != 0 ||
					Mathf.Abs (horizontal) >= Mathf.Abs (beforeHorizontal) && horizontal != 0 ||
					Input.GetKeyUp (allManager.keyConfig[0, 1]) || Input.GetKeyUp (allManager.keyConfig[1, 1]))
				{
					//Xキー入力の場合終了
					if (Input.GetKeyUp (allManager.keyConfig[0, 1]) || Input.GetKeyUp (allManager.keyConfig[1, 1]))
					{
						enter = 89;
						break;
					}

					if (waitTime == 0)
					{
						waitTime = 6;

						// Left and right wrap within a row: right from 12 goes to 0, and left from
						// 13 goes to 25. Up and down wrap over the 7 rows: up from 5 goes to 83,
						// and down from 80 goes to 2.
						if (horizontal >= beforeHorizontal && horizontal > 0)
						{
							if (index % 13 == 12)
								index = index - 12;
							else
								index++;

							allManager.soundController.PlaySoundEffect (24);
							enter = index;
						}
						else if (horizontal <= beforeHorizontal && horizontal < 0)
						{
							if (index % 13 == 0)
								index = index + 12;
							else
								index--;

							allManager.soundController.PlaySoundEffect (24);
							enter = index;
						}

						if (vertical >= beforeVertical && vertical > 0)
						{
							if (index >= 13)
								index = index - 13;
							else
								index = index + 78;
							
							allManager.soundController.PlaySoundEffect (24);
							enter = index;
						}
						else if (vertical <= beforeVertical && vertical < 0)
						{
							if (index < 78)
								index = index + 13;
							else
								index = index - 78;
							
							allManager.soundController.PlaySoundEffect (24);
							enter = index;
						}
					}

					rankingSet.SetColor (index);
				}
			}

			//文字を選択した時
			allManager.soundController.PlaySoundEffect (25);

			//入力キー一覧と区分
			if (enter < 88)
			{
				// Once all eight slots are used, a new key overwrites the last slot instead of
				// extending the name.
				if (number >= 8)
					number = 7;
				
				characters[number] = rankingSet.key[index].GetComponent<Text> ().text;
			}
			//空白
			else if (enter == 88)
			{
				if (number >= 8)
					number = 7;
				
				characters[number] = "　";//全角スペースを使う
			}
			//取り消し
			else if (enter == 89)
			{
				// Removes the cursor marker first so it does not stay behind when the cursor steps
				// back.
				if (number < 8 && characters[number] == "<color=#ffffff>_</color>")
					characters[number] = "";
				
				// The last decrement offsets the number++ below, giving one step back onto the
				// cleared slot, or staying on slot 0.
				if (number != 0)
				{
					number--;
					characters[number] = "";
				}
				number--;
			}
			//決定
			else if (enter == 90)
			{
				if (number < 8 && characters[number] == "<color=#ffffff>_</color>")
					characters[number] = "";
				
				// Remembers the name for the next entry; the marker slot is emptied first so the
				// marker is not saved.
				save.lastName = characters;
				rankingSet.SetRankingFlag ();
			}

			number++;

			if (number < 8 && characters[number] == "<color=#ffffff>_</color>")
				characters[number] = "";
			
			newName = characters[0] + characters[1] + characters[2] + characters[3] + characters[4] + characters[5] + characters[6] + characters[7];
			rankingSet.rankingObject[rank, 1].GetComponent<Text> ().text = newName;
			yield return null;
		}

		// The string built after confirming has no marker and becomes the row's name; the whole
		// working table is then copied back and written.
		ranking[rank, 0] = newName;

		for (int i = 0; i < 10; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				save.ranking[difficulty, spellCard, i, j] = ranking[i, j];
			}
		}

		SetSaveData ();
	}

	/// <summary>
	/// Unlike GetRanking, this does not load the save itself, so save must already exist.
	/// </summary>
	public void DisplayRanking (int difficulty, int spellCard, RankingSet rankingSet)
	{
		ranking = new object[10, 6];
		
		for (int i = 0; i < 10; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				ranking[i, j] = save.ranking[difficulty, spellCard, i, j];
			}
		}
		
		for (int i = 0; i < 10; i++)
		{
			rankingSet.rankingObject[i, 1].GetComponent<Text> ().text = "" + ranking[i, 0];
			rankingSet.rankingObject[i, 2].GetComponent<Text> ().text = "" + ranking[i, 1];
			rankingSet.rankingObject[i, 3].GetComponent<Text> ().text = "" + ranking[i, 2];
			rankingSet.rankingObject[i, 4].GetComponent<Text> ().text = shotName[(int)ranking[i, 3]] + "+" + 
																		shotName[(int)ranking[i, 4]] + "+" + 
																		shotName[(int)ranking[i, 5]];
		}

		// Divides the stored time by 100 and shows it as h:mm:ss; 756000 becomes 7560, shown as
		// 2:06:00.
		int newTime = (int)save.otherData[difficulty, spellCard, 0] / 100;
		rankingSet.SetOther (0, (newTime / 3600).ToString ("0") + ":" + (newTime % 3600 / 60).ToString ("00") + ":" + (newTime % 60).ToString ("00"));
		rankingSet.SetOther (1, "" + save.otherData[difficulty, spellCard, 1]);
		rankingSet.SetOther (2, "" + save.otherData[difficulty, spellCard, 2]);
		rankingSet.rankingParent.SetActive (true);
	}

	/// <summary>
	/// The Add methods change only the in-memory save, which reaches disk on the next SetSaveData.
	/// Each one unboxes its cell, so the cell must already hold an int.
	/// </summary>
	public void AddTime (int difficulty, int spellCard, int time)
	{
		int newTime = (int)save.otherData[difficulty, spellCard, 0];
		newTime = newTime + time;
		save.otherData[difficulty, spellCard, 0] = newTime;
	}

	public void AddPlayCount (int difficulty, int spellCard)
	{
		int newPlay = (int)save.otherData[difficulty, spellCard, 1];
		newPlay++;
		save.otherData[difficulty, spellCard, 1] = newPlay;
	}

	public void AddClearCount (int difficulty, int spellCard)
	{
		int newClear = (int)save.otherData[difficulty, spellCard, 2];
		newClear++;
		save.otherData[difficulty, spellCard, 2] = newClear;
	}

	public void AddSpellCardChallenge (int mode, int spellCardNumber)
	{
		int newCount = (int)save.spellCardHistory[mode, spellCardNumber, 0];
		newCount++;
		save.spellCardHistory[mode, spellCardNumber, 0] = newCount;
	}

	public void AddSpellCardGet (int mode, int spellCardNumber)
	{
		int newCount = (int)save.spellCardHistory[mode, spellCardNumber, 1];
		newCount++;
		save.spellCardHistory[mode, spellCardNumber, 1] = newCount;
	}

	public int GetSpellCardGet (int mode, int spellCardNumber)
	{
		return (int)save.spellCardHistory[mode, spellCardNumber, 1];
	}

	public int GetSpellCardChallenge (int mode, int spellCardNumber)
	{
		return (int)save.spellCardHistory[mode, spellCardNumber, 0];
	}

	/// <summary>
	/// Counts the 81 spell cards got at least once in either of the two modes; a card got in both
	/// counts once.
	/// </summary>
	public int GetSpellCardClear ()
	{
		int count = 0;

		for (int i = 0; i < 81; i++)
		{
			if ((int)save.spellCardHistory[0, i, 1] >= 1 || (int)save.spellCardHistory[1, i, 1] >= 1)
				count++;
		}

		return count;
	}
}
