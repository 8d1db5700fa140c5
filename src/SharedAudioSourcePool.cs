using UnityEngine;
using System;

/// <summary>
/// Shares a fixed number of audio sources among any number of registered objects playing the same
/// clip. Objects beyond the pool size wait until a source is free.
/// </summary>
public class SharedAudioSourcePool
{
    public AudioManager m_audioManager;
    public int m_numInstances;
    public SharedAudioSource[] m_audioSources;
    public UnityScript.Lang.Array m_registeredObjects;
    /// <summary>
    /// Kept in step with the m_inUse flags by AcquireAudioSource and FreeAudioSource.
    /// </summary>
    public int m_numSourcesInUse;

    public SharedAudioSourcePool(AudioManager audioManager, int numInstances, AudioClip audioClip, float minDistance)
    {
        m_audioManager = audioManager;
        m_numInstances = numInstances;

        // create the pool of audio sources

        m_numSourcesInUse = 0;

        m_audioSources = new SharedAudioSource[numInstances];

        for (int i = 0; i < numInstances; i++)
            m_audioSources[i] = new SharedAudioSource(this, audioClip, minDistance);

        // start the list of registered objects
        m_registeredObjects = new UnityScript.Lang.Array();
    }

    public virtual void RegisterObject(GameObject @object)
    {
        SharedAudioRegisteredObject registeredObject = new SharedAudioRegisteredObject(@object);
        m_registeredObjects.Push(registeredObject);

        // When every source is busy the object stays registered without a source until another
        // object unregisters.
        if (m_numSourcesInUse < m_numInstances)
        {
            // get an audio source
            SharedAudioSource audioSource = AcquireAudioSource();
            
            // play the sound
            audioSource.Play(registeredObject);
        }
    }

    public virtual void UnregisterObject(GameObject @object)
    {
        SharedAudioRegisteredObject registeredObject = null;
        
        // find the registered object in the array and remove it
        bool objectFound = false;
        
        // Linear search that removes only the first matching entry.
        for (int i = 0; i < m_registeredObjects.length; i++)
        {
            registeredObject = (SharedAudioRegisteredObject)m_registeredObjects[i];

            if (registeredObject.m_object == @object)
            {
                m_registeredObjects.RemoveAt(i);

                objectFound = true;
                break;
            }
        }

        // if the object was not registered, ignore it
        if (!objectFound)
            return;

        // if this object was using an audio source, update it
        SharedAudioSource audioSource = registeredObject.m_audioSource;

        if (audioSource == null)
            return;

        // try to play a sound waiting for an audio source
        if (m_registeredObjects.length >= m_numInstances)
            audioSource.Play(GetWaitingObject());
        else
            FreeAudioSource(audioSource);
    }

    /// <summary>
    /// Returns null when every source is in use. RegisterObject checks the in-use count first for
    /// that reason.
    /// </summary>
    public virtual SharedAudioSource AcquireAudioSource()
    {
        for (int i = 0; i < m_audioSources.Length; i++)
        {
            if (!m_audioSources[i].m_inUse)
            {
                m_numSourcesInUse++;
                m_audioSources[i].m_inUse = true;

                return m_audioSources[i];
            }
        }

        return null;
    }
    
    /// <summary>
    /// SharedAudioSource.Stop clears m_inUse, so AcquireAudioSource can hand the source out again.
    /// </summary>
    public virtual void FreeAudioSource(SharedAudioSource audioSource)
    {
        audioSource.Stop();
        m_numSourcesInUse--;
    }
    
    /// <summary>
    /// Returns the oldest registered object that has no source, or null when none is waiting.
    /// </summary>
    public virtual SharedAudioRegisteredObject GetWaitingObject()
    {
        SharedAudioRegisteredObject registeredObject = null;

        for (int i = 0; i < m_registeredObjects.length; i++)
        {
            registeredObject = (SharedAudioRegisteredObject)m_registeredObjects[i];

            if (registeredObject.m_audioSource == null)
                return registeredObject;
        }

        return null;
    }
}
