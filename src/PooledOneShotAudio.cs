/*
 * Plays its AudioSource once and then despawns its own transform into the named pool;
 * PlayAndDespawn must run as a coroutine after Awake has cached the source.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PooledOneShotAudio : MonoBehaviour
{
	public string m_poolName;
	
	private AudioSource m_audioSource;
	
	public virtual void Awake()
	{
		m_audioSource = (AudioSource)(this.GetComponent(typeof(AudioSource)));
	}
	
	public virtual IEnumerator PlayAndDespawn()
	{
		m_audioSource.Play();
		while ( m_audioSource.isPlaying )
		{
			// Polling every 0.1 s means the despawn can lag the end of the clip by up to a tenth
			// of a second.
			yield return new WaitForSeconds(0.1f);
		}
		PoolManager.Pools[m_poolName].Despawn(this.transform);
	}
}
