/*
 * Plays the game's music and sound effects through one of two paths chosen in Init: Unity
 * AudioSources, or, when m_isKindleFire is set, an AndroidSoundPool addressed by integer ids
 * looked up from clip-to-file-name pairs. Init must run first: it reads the saved music and sound
 * switches, starts a background player found or created by tag, and builds one
 * SharedAudioSourcePool per shared clip. A looping shared clip is voiced by a pooled
 * SharedAudioSource that moves onto the registering object and returns under the manager on Stop,
 * and the sound switch starts or stops every in-use source. Throttled clips are rate-limited per
 * clip index, and one-shots go through a single non-looping source.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SharedAudioSource
{
	public SharedAudioSourcePool m_sourcePool;					// Source pool for this shared audio source
	public bool m_inUse;												// True if this audio source is being used by an object
	public AudioSource m_audioSource;											// The actual audio source being controlled by this script
	public GameObject m_parentObject;												// Object to which this audio source is currently attached
	
	/// <summary>
	/// Creates its own GameObject parented under the manager, looping and silent until Play, so the
	/// pool's m_audioManager must already be set when this runs.
	/// </summary>
	public SharedAudioSource(SharedAudioSourcePool sourcePool, AudioClip audioClip, float minDistance)
	{
		m_sourcePool = sourcePool;
		m_inUse = false;
		m_audioSource = (new GameObject("SharedAudioSource")).AddComponent(typeof(AudioSource)) as AudioSource;
		m_audioSource.transform.parent = m_sourcePool.m_audioManager.transform;
		m_audioSource.playOnAwake = false;
		m_audioSource.loop = true;
		m_audioSource.minDistance = minDistance;
		m_audioSource.clip = audioClip;
	}
	
	/// <summary>
	/// Records itself on the registered object, then reparents and moves onto that object so the
	/// sound follows it. It starts playback only when the AudioSource reports not playing and sound
	/// is enabled; with m_isKindleFire the loop is started by clip in the sound pool at volume 0.5
	/// instead.
	/// </summary>
	public virtual void Play(SharedAudioRegisteredObject registeredObject)
	{
		registeredObject.m_audioSource = this;
		m_parentObject = registeredObject.m_object;
		m_audioSource.transform.parent = m_parentObject.transform;
		m_audioSource.transform.position = m_parentObject.transform.position;
		if(!m_audioSource.isPlaying && m_sourcePool.m_audioManager.IsSoundEnabled())
		{
			if(m_sourcePool.m_audioManager.m_isKindleFire)
				m_sourcePool.m_audioManager.PlaySoundPoolLoop(m_audioSource.clip, 0.5f, 0);
			else
				m_audioSource.Play();
		}
	}
	
	/// <summary>
	/// Undoes Play: detaches from the object, returns under the manager and marks the source free
	/// for reuse, then stops either the AudioSource or the sound-pool loop for its clip.
	/// </summary>
	public virtual void Stop()
	{
		m_parentObject = null;
		m_audioSource.transform.parent = m_sourcePool.m_audioManager.transform;
		m_inUse = false;
		if(m_sourcePool.m_audioManager.m_isKindleFire)
			m_sourcePool.m_audioManager.StopSoundPoolLoop(m_audioSource.clip);
		else
			m_audioSource.Stop();
	}
}

[Serializable]
public class SharedAudioRegisteredObject
{
	public GameObject m_object;
	/// <summary>
	/// Set by SharedAudioSource.Play to the source currently voicing this object; null until then.
	/// </summary>
	public SharedAudioSource m_audioSource;
	
	public SharedAudioRegisteredObject(GameObject @object)
	{
		m_object = @object;
		m_audioSource = null;
	}
}

[Serializable]
public class AudioManager : MonoBehaviour
{
	private GameControl m_gameControl;
	private PersistentData m_persistentData;
	private AudioSource m_oneShotSource;
	/// <summary>
	/// These defaults are replaced by the saved values in Init.
	/// </summary>
	private bool m_musicEnabled = true;
	private bool m_soundEnabled = true;

	// All included sound clips
    public AudioClip[] m_backgroundMusic;

	/// <summary>
	/// m_throttleDelays is read with the same index, so it needs an entry for every throttled clip.
	/// </summary>
	public AudioClip[] m_throttledClips;
	public float[] m_throttleDelays;

	/// <summary>
	/// These are parallel arrays: for each shared clip i, Init reads m_numSharedInstances[i] and
	/// m_sharedClipMinDistances[i].
	/// </summary>
	public AudioClip[] m_sharedClips;
	public int[] m_numSharedInstances;
	public float[] m_sharedClipMinDistances;

    public AudioClip m_droppedBombLaunchSound;
    public AudioClip m_resourceBonusSound;
    public AudioClip m_energyBallSound;
    public AudioClip m_timeFreezeSound;
    public AudioClip m_portalThudSound;
    public AudioClip m_droppedBombImpactSound;
    public AudioClip m_buildSound;

	/// <summary>
	/// Both maps are created only on the m_isKindleFire path; the id cache fills lazily in
	/// GetSoundIdForClip.
	/// </summary>
	private Dictionary<AudioClip,string> m_clipToStringMap;
	private Dictionary<AudioClip,int> m_kindleFireSoundIdsByClip;

	/// <summary>
	/// Holds, per throttled clip, the Time.time before which it may not play again; every entry
	/// starts at 0, so the first request plays.
	/// </summary>
	private float[] m_nextThrottledPlayTime;

    public float m_defaultVolumeLevel = 0.5f;
    public float m_kindleFireVolumeLevel = 1.0f;
	
	private SharedAudioSourcePool[] m_sharedAudioPools;
	
	// Kindle fire stuff

    public string[] m_kindleFireBackgroundTracks;

	[HideInInspector]
    public bool m_isKindleFire = false;

    /// <summary>
    /// Once set, the getters return null, so nothing re-finds or recreates an object whose Destroy
    /// is still pending.
    /// </summary>
    private bool m_destroyingBackgroundAudio = false;
    private bool m_destroyingSoundPool = false;

    public string[] m_kindleFireSoundClipNames;

    private AndroidSoundPool m_soundPool = null;

    public virtual bool IsMusicEnabled()
    {
    	return m_musicEnabled;
    }
    
    public virtual bool IsSoundEnabled()
    {
    	return m_soundEnabled;
    }
    
    /// <summary>
    /// Resumes or pauses the background player at once and saves the choice; the getter creates a
    /// player if none exists yet.
    /// </summary>
    public virtual void SetMusicEnabled(bool enabled)
    {
    	m_musicEnabled = enabled;
    	
    	var bgAudio = GetBackgroundAudioPlayer();
    	if(null != bgAudio)
    	{
    		if(m_musicEnabled && !bgAudio.IsPlaying())
	    		bgAudio.Play();
	    	else if(!m_musicEnabled && bgAudio.IsPlaying())
	    		bgAudio.Pause();
	    }
    	
    	m_persistentData.SetMusicEnabled(enabled);
   	}
    
    public virtual void SetSoundEnabled(bool enabled)
    {
    	m_soundEnabled = enabled;
    	
    	// While time is frozen at timeScale 0, shared loops are left as they are and only the flag
    	// and saved value change.
    	if(!GameControl.FloatsEqual(Time.timeScale, 0))
 			SetSharedClipsEnabled(enabled);
    	
    	m_persistentData.SetSoundEnabled(enabled);
   	}
   	
   	/// <summary>
   	/// Touches only sources marked in use. Stopping here calls the AudioSource or sound pool
   	/// directly rather than SharedAudioSource.Stop, so the source keeps its parent and m_inUse and
   	/// restarts when sound is enabled again.
   	/// </summary>
   	public virtual void SetSharedClipsEnabled(bool enabled)
   	{
   		for(var poolIndex = 0; poolIndex < m_sharedAudioPools.Length; ++poolIndex)
   		{
   			var sources = m_sharedAudioPools[poolIndex].m_audioSources;
   			for(var sourceIndex = 0; sourceIndex < sources.Length; ++sourceIndex)
   			{
   				var source = sources[sourceIndex];
   				if(source.m_inUse)
   				{
   					var isPlaying = false;
   					// The sound-pool path tracks playback by clip, not by source.
   					if(m_isKindleFire)
   						isPlaying = IsSoundPoolLoopPlaying(source.m_audioSource.clip);
   					else
   						isPlaying = source.m_audioSource.isPlaying;
   					
	   				if(enabled && !isPlaying)
	   				{
	   					if(m_isKindleFire)
							PlaySoundPoolLoop(source.m_audioSource.clip, 0.5f, 0);
						else
		   					source.m_audioSource.Play();
	   				}
	   				else if(!enabled)
	   				{
	   					if(isPlaying)
	   					{
							if(m_isKindleFire)
								StopSoundPoolLoop(source.m_audioSource.clip);
							else
		   						source.m_audioSource.Stop();
	   					}
	   				}
   				}
   			}
   		}
   	}
    
    public virtual void PlayBuildSound()
	{
		PlaySoundPoolOneShot(m_buildSound, 0.05f, 1);
    }
    
    public virtual void PlayDroppedBombImpactSound()
    {
		PlaySoundPoolOneShot(m_droppedBombImpactSound, 0.7f, 1);
    }

    /// <summary>
    /// Does nothing when the clip has no sound-pool id; otherwise the play call runs as a coroutine
    /// on this component.
    /// </summary>
    public virtual void PlaySoundPoolOneShot(AudioClip clip, float volume, int priority)
    {
    	var id = GetSoundIdForClip(clip);
    	if(-1 == id)
    		return;
    	
    	StartCoroutine(m_soundPool.PlayOneShot(id, volume, priority));
    }
    
    public virtual void PlaySoundPoolLoop(AudioClip clip, float volume, int priority)
    {
    	var id = GetSoundIdForClip(clip);
    	if(-1 == id)
    		return;

    	m_soundPool.PlayLoop(id, volume, priority);
    }
    
    public virtual void StopSoundPoolLoop(AudioClip clip)
    {
    	var id = GetSoundIdForClip(clip);
    	if(-1 == id)
    		return;

    	m_soundPool.StopLoop(id);
    }
    
    public virtual bool IsSoundPoolLoopPlaying(AudioClip clip)
    {
    	var id = GetSoundIdForClip(clip);
    	return -1 != id ? m_soundPool.IsLoopPlaying(id) : false;
    }

    /// <summary>
    /// Returns the cached id if there is one; otherwise it asks the sound pool for the id of the
    /// clip's file name and caches the result. A result of -1 means not found and is not cached, so
    /// the lookup repeats on the next call. The clip must be a key of m_clipToStringMap.
    /// </summary>
    private int GetSoundIdForClip(AudioClip clip)
    {
    	if(m_kindleFireSoundIdsByClip.ContainsKey(clip))
    		return m_kindleFireSoundIdsByClip[clip];
    		
    	var newId = m_soundPool.GetSoundIdForString(m_clipToStringMap[clip]);
    	if(-1 == newId)
    		return -1;
    	
    	m_kindleFireSoundIdsByClip[clip] = newId;
    	return newId;
    }
    
    /// <summary>
    /// Expects at least six throttled clips and two shared clips, all distinct and non-null, since
    /// Dictionary.Add rejects null and duplicate keys.
    /// </summary>
    private void InitializeClipToStringMap()
    {
    	m_clipToStringMap = new Dictionary<AudioClip, string>();
    	m_clipToStringMap.Add(m_throttledClips[0], "DisruptionWave.ogg");
    	m_clipToStringMap.Add(m_throttledClips[1], "MachineGun.ogg");
    	m_clipToStringMap.Add(m_throttledClips[2], "Mortar.ogg");
    	m_clipToStringMap.Add(m_throttledClips[3], "ReapingBolt.ogg");
    	m_clipToStringMap.Add(m_throttledClips[4], "Rocket.ogg");
    	m_clipToStringMap.Add(m_throttledClips[5], "SkywatchLaser.ogg");
    	
    	m_clipToStringMap.Add(m_sharedClips[0], "Flamethrower.ogg");
    	m_clipToStringMap.Add(m_sharedClips[1], "HoldingTowerBeam.ogg");
    	
    	m_clipToStringMap.Add(m_droppedBombLaunchSound, "DroppedBombLaunch.ogg");
    	m_clipToStringMap.Add(m_resourceBonusSound, "ActivationSound.ogg");
    	m_clipToStringMap.Add(m_energyBallSound, "EnergyBall.ogg");
    	m_clipToStringMap.Add(m_timeFreezeSound, "TimeFreeze.ogg");
    	m_clipToStringMap.Add(m_portalThudSound, "PortalDropThud.ogg");
    	m_clipToStringMap.Add(m_buildSound, "SteamRelease.ogg");
    	m_clipToStringMap.Add(m_droppedBombImpactSound, "DroppedBombImpact.ogg");
    }
    
    /// <summary>
    /// The flag is set before Destroy so that GetSoundPool stops returning or creating a pool from
    /// then on.
    /// </summary>
    private void DestroySoundPool()
    {
    	var soundPool = GetSoundPool();
    	
    	m_destroyingSoundPool = true;
    	
    	if(null != soundPool)
    		Destroy(soundPool.gameObject);
    }
    
    private AndroidSoundPool CreateSoundPool()
    {
    	var obj = new GameObject("AndroidSoundPool");
    	obj.tag = "AndroidSoundPool";
    	var soundPool = obj.AddComponent(typeof(AndroidSoundPool)) as AndroidSoundPool;
    	soundPool.Initialize(m_kindleFireSoundClipNames);
    	
    	return soundPool;
    }
    
    /// <summary>
    /// Finds the pool by its tag, creating and initializing a new one when no tagged object exists.
    /// </summary>
    private AndroidSoundPool GetSoundPool()
    {
    	if(m_destroyingSoundPool)
    		return null;
    	
    	var soundPoolObject = GameObject.FindWithTag("AndroidSoundPool");
		return null != soundPoolObject ? soundPoolObject.GetComponent(typeof(AndroidSoundPool)) as AndroidSoundPool : CreateSoundPool();
    }

	public virtual void DestroyPersistentAudio()
	{
		DestroyBackgroundAudio();
		if(m_isKindleFire)
			DestroySoundPool();
	}
	
	private void DestroyBackgroundAudio()
	{
		var bg = GetBackgroundAudioPlayer();
		
		m_destroyingBackgroundAudio = true;
		
		if(null != bg)
			Destroy(bg.gameObject);
	}

	/// <summary>
	/// The player survives scene loads through DontDestroyOnLoad and picks a random track: a file
	/// name from m_kindleFireBackgroundTracks or a clip from m_backgroundMusic. Random.Range with
	/// int arguments excludes the upper bound, so three tracks give index 0, 1 or 2.
	/// </summary>
	private BackgroundAudioPlayer CreateBackgroundAudioPlayer()
	{
    	var obj = new GameObject("BackgroundMusic");
    	obj.tag = "BackgroundAudio";
       	DontDestroyOnLoad(obj);

		BackgroundAudioPlayer ret = null;

    	if(m_isKindleFire)
    	{
    		ret = obj.AddComponent(typeof(AndroidMediaBackgroundAudioPlayer)) as AndroidMediaBackgroundAudioPlayer;
    		ret.Initialize(m_kindleFireBackgroundTracks[UnityEngine.Random.Range(0, m_kindleFireBackgroundTracks.Length)], m_kindleFireVolumeLevel);
    	}
    	else
    	{
    		ret = obj.AddComponent(typeof(BackgroundAudioPlayer)) as BackgroundAudioPlayer;
    		ret.Initialize(m_backgroundMusic[UnityEngine.Random.Range(0, m_backgroundMusic.Length)]);
   		}
   		
   		return ret;
    }
    
	private BackgroundAudioPlayer GetBackgroundAudioPlayer()
	{
		if(m_destroyingBackgroundAudio)
			return null;
		
		var bgMusicObject = GameObject.FindWithTag("BackgroundAudio");
		return null != bgMusicObject ? bgMusicObject.GetComponent(typeof(BackgroundAudioPlayer)) as BackgroundAudioPlayer : CreateBackgroundAudioPlayer();
	}

	/// <summary>
	/// Must run before any other member, because it fills the fields the others dereference. The
	/// saved music and sound switches are read before background music starts.
	/// </summary>
	public virtual void Init()
	{
		m_gameControl = GameControl.GetGameControlInstance();
		m_persistentData = PersistentData.GetInstance();
		m_isKindleFire = GameControl.IsKindleFire();
		
		// The m_isKindleFire path overrides this listener volume just below.
		AudioListener.volume = m_defaultVolumeLevel;
		
		if(m_isKindleFire)
		{
			AudioListener.volume = m_kindleFireVolumeLevel;
			
			m_kindleFireSoundIdsByClip = new Dictionary<AudioClip, int>();
			InitializeClipToStringMap();
		}   		
		
		// Get values
		m_musicEnabled = m_persistentData.GetMusicEnabled();
		m_soundEnabled = m_persistentData.GetSoundEnabled();
		
		// Create and initialize one-shot audio source
		if(null == audio)
			m_oneShotSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		else
			m_oneShotSource = audio;
		
		// The one-shot source is this object's existing AudioSource when present and a newly added
		// one otherwise; looping is turned off either way.
		m_oneShotSource.loop = false;

		// Start background music
    	if(m_backgroundMusic != null && m_musicEnabled)
		{
			var bgMusic = GetBackgroundAudioPlayer();
	    	if(null != bgMusic && !bgMusic.IsPlaying())
				bgMusic.Play();
		}
		
		m_nextThrottledPlayTime = new float[m_throttledClips.Length];
		for(int i = 0; i < m_throttledClips.Length; ++i)
			m_nextThrottledPlayTime[i] = 0;
			
		m_sharedAudioPools = new SharedAudioSourcePool[m_sharedClips.Length];
		for(int i = 0; i < m_sharedClips.Length; ++i)
			m_sharedAudioPools[i] = new SharedAudioSourcePool(this, m_numSharedInstances[i], m_sharedClips[i], m_sharedClipMinDistances[i]);
		
		// The sound pool is fetched last, after the clip map exists.
		if(m_isKindleFire)
			m_soundPool = GetSoundPool();
	}
	
	public virtual int GetIndexForThrottledClip(AudioClip clipPrefab)
	{
		var length = m_throttledClips.Length;
		for(var i = 0; i < length; ++i)
		{
			if(m_throttledClips[i] == clipPrefab)
				return i;
		}

		return -1;
	}
	
	public virtual int GetIndexForSharedClip(AudioClip clipPrefab)
	{
		var length = m_sharedClips.Length;
		for(var i = 0; i < length; ++i)
		{
			if(m_sharedClips[i] == clipPrefab)
				return i;
		}

		return -1;
	}
	
	/// <summary>
	/// Checks and consumes the clip's slot at the same time. At Time.time 5.0 with a delay of 0.2,
	/// it sets the next time to 5.2, so calls before 5.2 return false. On the m_isKindleFire path
	/// the clip is played here and false is returned, so the caller does not play it a second time.
	/// </summary>
	public virtual bool CanPlayThrottledClip(int clipIndex)
	{
		if(!m_soundEnabled)
			return false;

		var now = Time.time;
		if(now >= m_nextThrottledPlayTime[clipIndex])
		{
			m_nextThrottledPlayTime[clipIndex] = now + m_throttleDelays[clipIndex];
			if(m_isKindleFire)
			{
				PlaySoundPoolOneShot(m_throttledClips[clipIndex], 0.5f, 2);
				return false;
			}
			return true;
		}
		else
			return false;
	}
	
	/// <summary>
	/// clipIndex is expected to come from GetIndexForSharedClip; its -1 result is out of range for
	/// the pool array.
	/// </summary>
	public virtual void PlaySharedClip(GameObject @object, int clipIndex)
	{
		m_sharedAudioPools[clipIndex].RegisterObject(@object);
	}
	
	public virtual void StopSharedClip(GameObject @object, int clipIndex)
	{
		m_sharedAudioPools[clipIndex].UnregisterObject(@object);
	}
	
	/// <summary>
	/// With m_isKindleFire set, each named effect gets its own sound-pool volume and any other clip
	/// gets 0.5. Otherwise the clip plays on the single one-shot source, where successive one-shots
	/// can overlap.
	/// </summary>
	public virtual void PlayOneShot(AudioClip audioClip)
	{
		if(!m_soundEnabled)
			return;
		
		if(m_isKindleFire)
		{
			var volume = 0.5f;
			
			if(m_droppedBombLaunchSound == audioClip) volume = 1.0f;
			else if(m_portalThudSound == audioClip) volume = 0.8f;
			else if(m_resourceBonusSound == audioClip) volume = 0.9f;
			else if(m_energyBallSound == audioClip) volume = 0.7f;
			else if(m_timeFreezeSound == audioClip) volume = 0.7f;
			
			PlaySoundPoolOneShot(audioClip, volume, 1);
		}
		else
			m_oneShotSource.PlayOneShot(audioClip);
	}
	
	public virtual void PlayDroppedBombLaunchSound()
	{
		PlayOneShot(m_droppedBombLaunchSound);
	}
	
	public virtual void PlayPortalThudSound()
	{
		PlayOneShot(m_portalThudSound);
	}

	public virtual void PlayResourceBonusSound()
	{
		PlayOneShot(m_resourceBonusSound);
	}

	public virtual void PlayEnergyBallSound()
	{
		PlayOneShot(m_energyBallSound);
	}

	public virtual void PlayTimeFreezeSound()
	{
		PlayOneShot(m_timeFreezeSound);
	}
}

//*****************************************************

[Serializable]
public class BackgroundAudioPlayer : MonoBehaviour
{
	/// <summary>
	/// Assigned by Initialize(AudioClip); the play methods dereference it, so that overload must
	/// run first unless a subclass overrides them.
	/// </summary>
	public AudioSource m_audioSource;

	public virtual void Initialize(AudioClip clip)
	{
		m_audioSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		m_audioSource.playOnAwake = false;
        m_audioSource.loop = true;
        m_audioSource.clip = clip;
    }

	/// <summary>
	/// Players that stream a music file by name instead of playing a clip override this.
	/// </summary>
	public virtual void Initialize(string fileName, float volumeLevel)
	{
	}

	public virtual bool IsPlaying()
	{
		return m_audioSource.isPlaying;
	}

	public virtual void OnDestroy()
	{
	}

	public virtual void OnApplicationPause(bool pause)
	{
	}
	
	public virtual void Play()
	{
		m_audioSource.Play();
	}

	public virtual void Pause()
	{
		m_audioSource.Pause();
	}
}
