/*
 * Keeps one AdManager alive across scene loads to show an AdMob banner at the bottom centre of the
 * screen, unless ads were removed. The static ShowAds, DestroyAds and UserRemovedAds forward to
 * the singleton and do nothing when there is none, for example after Awake destroyed itself
 * because ads were already removed. m_adsShowing and m_userRemovedAds track the banner: once ads
 * are removed, ShowAdsInternal shows nothing, and a banner still showing is destroyed.
 */
using UnityEngine;

public class AdManager : MonoBehaviour 
{
    public Transform m_iosAdManagerPrefab;

    private static AdManager s_singletonInstance;
    
    private static string ANDROID_PUBLISHER_ID = "YOUR_ANDROID_PUBLISHER_ID";
    private static string IPHONE_PUBLISHER_ID = "YOUR_IPHONE_PUBLISHER_ID";
    private static string IPAD_PUBLISHER_ID = "YOUR_IPAD_PUBLISHER_ID";
    
    private PersistentData m_persistentData;
    private bool m_userRemovedAds;
    private bool m_adsShowing;

    public static AdManager GetInstance()
    {
        return s_singletonInstance;
    }

    public void Awake()
    {
        // A second copy, or any copy created after ads were removed, destroys itself, leaving
        // s_singletonInstance as it was (the first copy, or null).
        if(null != s_singletonInstance
        || PersistentData.GetInstance().GetAdsRemoved())
        {
            gameObject.active = false;
            Destroy(gameObject);
        }
        else
        {
            s_singletonInstance = this;
            DontDestroyOnLoad(this);

            InitializeAdManager();
        }
    }

    public void InitializeAdManager()
    {
        m_persistentData = PersistentData.GetInstance();
        m_userRemovedAds = m_persistentData.GetAdsRemoved();

        m_adsShowing = false;

        AdMobAndroid.init(ANDROID_PUBLISHER_ID);
        // Every received ad raises ReceivedAdEvent, which un-hides the banner.
        AdMobAndroidManager.receivedAdEvent += ReceivedAdEvent;
    }

    public void ReceivedAdEvent()
    {
        // Passing false to hideBanner shows the banner.
        AdMobAndroid.hideBanner(false);
    }

    public static void ShowAds()
    {
        AdManager instance = AdManager.GetInstance();
        if(null == instance) return;
        
        instance.ShowAdsInternal();
    }
    
    public static void DestroyAds()
    {
        AdManager instance = AdManager.GetInstance();
        if(null == instance) return;
        
        instance.DestroyAdsInternal();
    }
    
    public static void UserRemovedAds()
    {
        AdManager instance = AdManager.GetInstance();
        if(null == instance) return;
        
        instance.UserRemovedAdsInternal();
    }

    public void OnApplicationFocus(bool focus)
    {
        // A banner still up after ads were removed is destroyed when the app regains focus.
        if(focus && m_adsShowing && m_userRemovedAds)
        {
            DestroyAdsInternal();
        }
    }

    protected void UserRemovedAdsInternal()
    {
        m_userRemovedAds = true;
        
        if(m_adsShowing)
        {
            // Goes through the static wrapper, which resolves back to the singleton.
            AdManager.DestroyAds();
        }
    }
    
    protected void ShowAdsInternal()
    {
        if(m_userRemovedAds) return;

        m_adsShowing = true; 
 
        AdMobAndroidAd size;           
        // For example, a tablet 800 pixels wide gets the 728x90 banner, a tablet 500 wide gets
        // 468x60, and a phone or a tablet narrower than 468 gets the standard banner.
        if(DisplayMetrics.IsTablet && Screen.width >= 468)
        {
        	if(Screen.width >= 728)
        	{
        		size = AdMobAndroidAd.Banner728x90;
        	}
        	else
        	{
        		size = AdMobAndroidAd.FullBanner468x60;
        	}
        }
        else
        {
            size = AdMobAndroidAd.Banner;
        }
        
        AdMobAndroid.createBanner(size, AdMobAdPlacement.BottomCenter);
    }
    
    protected void DestroyAdsInternal()
    {
        m_adsShowing = false;
        
        AdMobAndroid.destroyBanner();
    }
}
