/*
 * Wraps an Android SoundPool through JNI. Sound files from the app's assets are loaded into it,
 * each path is mapped to its pool sound ID, and sounds are played as one-shots or loops. One-shots
 * run as a coroutine throttled by m_frameCount, which Update resets every frame. Looping sounds
 * are tracked by sound ID, so StopLoop can find the stream ID SoundPool returned.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AndroidSoundPool : MonoBehaviour
{
    private AndroidJavaObject m_soundPool;
    private Dictionary<string , int> m_soundIndices;
    private string[] m_filePaths;
    private Dictionary<int, int> m_loopingSounds;
    private int m_frameCount;

    public void Initialize(string[] filePaths)
    {
		int MUSIC_CHANNEL_TYPE = 3;
        // Arguments are at most 8 streams, stream type 3 (Android's music stream) and source
        // quality 0.
        m_soundPool = new AndroidJavaObject("android.media.SoundPool", 8, MUSIC_CHANNEL_TYPE, 0);
        m_soundIndices = new Dictionary<string , int>();
        m_loopingSounds = new Dictionary<int , int>();
        m_filePaths = filePaths;
        m_frameCount = 0;

        LoadSounds(filePaths);
    }

    public void LoadSounds(string[] filePaths)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject assetManager = currentActivity.Call<AndroidJavaObject>("getAssets");

        AndroidJavaObject sound = null;
        string filePath = null;
        for(int i = 0; i < filePaths.Length; i++)
        {
            filePath = filePaths[i];
            sound = assetManager.Call<AndroidJavaObject>("openFd", filePath);

            // Dictionary.Add throws if the same path appears twice; the returned sound ID is what
            // later play calls take.
            m_soundIndices.Add(filePath, m_soundPool.Call<int>("load", sound, 1));
            sound.Call("close");

            Debug.Log("Added sound: " + filePath + " (soundId=" + m_soundIndices[filePath] + ")");
        }
    }

    public void UnloadSounds()
    {
        foreach(string key in m_soundIndices.Keys)
        {
            m_soundPool.Call<bool>("unload", m_soundIndices[key]);
        }
        m_soundIndices.Clear();
    }

    /// <summary>
    /// Must be started as a coroutine. Calls one to five in a frame see counts 0 to 4 and play; the
    /// sixth sees 5 and waits a frame at a time until Update resets m_frameCount. The play
    /// arguments are left and right volume, priority, loop 0 (play once) and rate 1.
    /// </summary>
    public IEnumerator PlayOneShot(int soundId, float volume, int priority)
    {
        //We can't have more then 8 sounds playing at once
        while(m_frameCount > 4)
        {
            yield return null;
        }
        
        m_soundPool.Call<int>("play", soundId, volume, volume, priority, 0, 1F);
        m_frameCount++;
    }

    public void PlayLoop(int soundId, float volume, int priority)
    {
        if(IsLoopPlaying(soundId)) return;

        // Loop -1 repeats until stopped; the returned stream ID is kept because stop needs it, not
        // the sound ID.
        int loopSoundId = m_soundPool.Call<int>("play", soundId, volume, volume, priority, -1, 1F);
        m_loopingSounds.Add(soundId, loopSoundId);
    }

    public void StopLoop(int soundId)
    {
        if(!IsLoopPlaying(soundId)) return;

        // A sound ID not looping returns above, so the lookup always finds the stream ID.
        int loopSoundId = m_loopingSounds[soundId];

        m_soundPool.Call("stop", loopSoundId);
        m_loopingSounds.Remove(soundId);
    }

    public bool IsLoopPlaying(int soundId)
    {
        return m_loopingSounds.ContainsKey(soundId);
    }
    
    public int GetSoundIdForString(string filePath)
    {
        // Returns -1 for a path never loaded.
        return (m_soundIndices.ContainsKey(filePath) ? m_soundIndices[filePath] : -1);
    }

    public void Update()
    {
        m_frameCount = 0;
    }

    public void OnDestroy()
    {
        // All loaded sounds are unloaded before the pool itself is released.
        UnloadSounds();
        m_soundPool.Call("release");
        m_soundPool = null;
    }
}
