/*
 * Keeps one instance alive across scene loads and exposes static score, leaderboard and
 * achievement calls. The first instance to wake becomes the singleton, clears the availability
 * flag and is kept through scene loads, while later ones deactivate and destroy their own object.
 * PlayerLogin, ReportScore, ShowDefaultLeaderboard, ShowLeaderboard, ReportAchievement and
 * ShowAchievements return at once while s_isScoringAvailable is false.
 */
using UnityEngine;

[System.Serializable]
public class ScoreManager : MonoBehaviour
{
	public Transform m_iosGameCenterManager;
	
	private static ScoreManager s_singletonInstance;
	
	private static bool s_isScoringAvailable;
	
	public static ScoreManager GetInstance()
	{
		return s_singletonInstance;
	}
	
	public virtual void Awake()
	{
		if ( null != s_singletonInstance )
		{
			// Deactivating first stops the duplicate from updating for the rest of the frame,
			// because Destroy takes effect only at the end of the frame.
			this.gameObject.active = false;
			GameObject.Destroy ( this.gameObject );
		}
		else
		{
			s_singletonInstance = this;
			s_isScoringAvailable = false;
			GameObject.DontDestroyOnLoad(this);
			InitializeScoreManager();
		}
	}
	
	public virtual void InitializeScoreManager()
	{
	}
	
	public static bool IsScoringAvailable()
	{
		return s_isScoringAvailable;
	}
	
	public static void PlayerLogin()
	{
		if ( !s_isScoringAvailable )
		{
			return;
		}
	}
	
	public static bool IsPlayerLoggedIn()
	{
		return false;
	}
	
	public static void ReportScore( long score, string leaderboardId )
	{
		if ( !s_isScoringAvailable )
		{
			return;
		}
		
		Debug.Log ( "Reporting score: " + score + " (for leaderboardId: " + leaderboardId + ")" );
	}
	
	public static void ShowDefaultLeaderboard()
	{
		if ( !s_isScoringAvailable )
		{
			return;
		}
	}
	
	public static void ShowLeaderboard( string leaderboardId )
	{
		if ( !s_isScoringAvailable )
		{
			return;
		}
	}
	
	public static void ReportAchievement( string achievementId, float progress )
	{
		if ( !s_isScoringAvailable )
		{
			return;
		}
	}
	
	public static void ShowAchievements()
	{
		if ( !s_isScoringAvailable )
		{
			return;
		}
	}
}
