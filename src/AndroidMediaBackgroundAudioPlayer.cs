/*
 * Plays looping background music through Android's MediaPlayer via JNI, reading the named file
 * from the app's asset manager. Initialize must run before Play or Pause, because it creates and
 * prepares m_mediaPlayer. m_isPlaying records whether play was last requested; OnApplicationPause
 * uses it to pause on suspend and restart on resume without changing it.
 */
using UnityEngine;

public class AndroidMediaBackgroundAudioPlayer : BackgroundAudioPlayer
{
    public AndroidJavaObject m_mediaPlayer;
    public bool m_isPlaying;

    public override void Initialize(string fileName, float volumeLevel)
    {
        m_isPlaying = false;
        
        // create the AssetFileDescriptor for the background music asset
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        
        AndroidJavaObject assetManager = currentActivity.Call<AndroidJavaObject>("getAssets");
        // openFd returns an AssetFileDescriptor; its start offset and length pick the file out of
        // the packed assets when passed to setDataSource.
        AndroidJavaObject backgroundMusicAsset = assetManager.Call<AndroidJavaObject>("openFd", fileName);
        
        AndroidJavaObject backgroundMusicFileDescriptor = backgroundMusicAsset.Call<AndroidJavaObject>("getFileDescriptor");
        
        // create the MediaPlayer
        m_mediaPlayer = new AndroidJavaObject("android.media.MediaPlayer");
        
        // use the AssetFileDescriptor to play the music asset
        m_mediaPlayer.Call("setDataSource", backgroundMusicFileDescriptor, backgroundMusicAsset.Call<long>("getStartOffset"), backgroundMusicAsset.Call<long>("getLength"));
        // Closed once setDataSource has the descriptor.
        backgroundMusicAsset.Call("close");
        // prepare runs synchronously, so the player is ready to start as soon as Initialize
        // returns.
        m_mediaPlayer.Call("prepare");
        m_mediaPlayer.Call("setLooping", true);
        m_mediaPlayer.Call("setVolume", volumeLevel, volumeLevel);
    }

    public override void Play()
    {
        m_mediaPlayer.Call("start");
        m_isPlaying = true;
    }

    public override void Pause()
    {
        m_mediaPlayer.Call("pause");
        m_isPlaying = false;
    }

    public override bool IsPlaying()
    {
        return m_isPlaying;
    }

    public override void OnDestroy()
    {
        // Stops and releases the native player; m_mediaPlayer is null afterwards, so no other
        // method can be used after this.
        m_mediaPlayer.Call("stop");
        m_mediaPlayer.Call("release");
        m_mediaPlayer = null;
    }

    public override void OnApplicationPause(bool pause)
    {
        // m_isPlaying is left untouched here so that a resume restarts only music that was playing
        // before the pause.
        if(pause)
        {
            if(m_isPlaying)
            {
                m_mediaPlayer.Call("pause");
            }
        }
        else
        {
            if(m_isPlaying)
            {
                m_mediaPlayer.Call("start");
            }
        }
    }
}
