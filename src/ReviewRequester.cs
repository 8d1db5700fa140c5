/*
 * Half a second after the component starts, it passes the review-prompt helper a launch count, two
 * hour intervals, the dialog text and the Android and iOS store identifiers. RateAppNow passes the
 * same text and identifiers without the count and intervals.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ReviewRequester : MonoBehaviour
{
	public static int NUM_LAUNCHES_BEFORE_REVIEW_REQUEST = 12;
	
	/// <summary>
	/// 168 hours is 7 days, and the 120 hours below is 5 days.
	/// </summary>
	public static int HOURS_UNTIL_FIRST_REVIEW_PROMPT = 168;
	
	public static int HOURS_BETWEEN_REVIEW_PROMPTS = 120;
	
	public static string REVIEW_REQUEST_TITLE = "Please rate us!";
	
	public static string REVIEW_REQUEST_MESSAGE = "Thanks for playing Four Days! If you're enjoying the game, please leave us a 5-star app review! We appreciate your support!";
	
	public static string REVIEW_REQUEST_ANDROID_PACKAGE_STR = "com.tortatiasw.fourdays";
	
	public static string REVIEW_REQUEST_IOS_ITUNES_URL = "http://itunes.apple.com/us/app/four-days-world-defense/id517605045?mt=8";
	
	public virtual IEnumerator Start()
	{
		yield return new WaitForSeconds(0.5f);
		
		AskForReview();
	}
	
	public virtual void AskForReview()
	{		
		EtcManager.AskForReview ( NUM_LAUNCHES_BEFORE_REVIEW_REQUEST, 
							 HOURS_UNTIL_FIRST_REVIEW_PROMPT,
							 HOURS_BETWEEN_REVIEW_PROMPTS,
							 REVIEW_REQUEST_TITLE,
							 REVIEW_REQUEST_MESSAGE,
							 REVIEW_REQUEST_ANDROID_PACKAGE_STR,
							 REVIEW_REQUEST_IOS_ITUNES_URL );
	}
	
	public virtual void RateAppNow()
	{
		EtcManager.RateAppNow ( REVIEW_REQUEST_TITLE, 
							 REVIEW_REQUEST_MESSAGE,
							 REVIEW_REQUEST_ANDROID_PACKAGE_STR,
							 REVIEW_REQUEST_IOS_ITUNES_URL );
	}
}
