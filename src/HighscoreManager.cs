using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HighscoreManager : MonoBehaviour {
	
	//This is the code that allows you to upload to your Leaderboard
	const string privateCode = "YOUR_DREAMLO_PRIVATE_CODE";
	//This is the code that allows you to download from your Leaderboard
	const string publicCode = "YOUR_DREAMLO_PUBLIC_CODE";
	//This is the web URL from dreamlo.
	const string webURL = "http://dreamlo.com/lb/";
	
	//These are filled in by inputs. They will be used to upload to the database.
	public Text usernameField;
	public Text scoreField;
	
	public void SubmitHighscore (float score){
		// The score is sent as a float; after Mathf.Round it has no fractional part.
		StartCoroutine(UploadNewHighscore(usernameField.text,score));
	}
	
	public void ShowHighscores (){
		StartCoroutine(DownloadHighscores());
	}
	
	//This is the method that "passes" username and score to the database
	IEnumerator UploadNewHighscore(string username, float score)
	{
		// The name is URL-escaped because it is placed as a path segment.
		WWW www = new WWW(webURL +privateCode + "/add/" + WWW.EscapeURL(username) + "/" + score);
		yield return www;
		
		if(string.IsNullOrEmpty(www.error)) {
			print ("Upload successful");
			// A successful upload is followed by a refresh of the displayed list.
			StartCoroutine(DownloadHighscores());
		}else {
			print ("Error uploading: " + www.error);
		}
	}
	
	//This is a method that "gets" information from the database.
	IEnumerator DownloadHighscores()
	{
		WWW www = new WWW(webURL + publicCode + "/pipe/15/");
		yield return www;
		
		if (string.IsNullOrEmpty(www.error))
		{
			print (www.text);
			
			//This splits the username and the score apart and puts them into the box for display.
			scoreField.text = string.Empty;
			// Each line holds pipe-separated fields; field 0 is the name and field 1 is the score.
			string [] entries = www.text.Split(new char[] { '\n'}, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < entries.Length; i++)
			{
				string [] entryInfo = entries[i].Split(new char[] { '|'});
				// Each line must contain at least one '|', or indexing field 1 throws.
				scoreField.text += entryInfo[0] + ": " + entryInfo[1] + "\n";
			}
		}
		else {
			print ("Error downloading: " + www.error);
		}
	}
}
