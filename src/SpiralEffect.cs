/*
 * Animates a trail along a spiral. The inner transform moves from the start offset to the end
 * offset while spinning about Y, and the trail child sits at a radial X offset that lerps from the
 * start radius to the end radius. PlayOneShot makes a single pass; PlayPingPong bounces back and
 * forth until StopPingPong clears the shared flag. Afterwards it waits out the trail's lifetime,
 * then either despawns into the Towers pool or disables the trail.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class SpiralEffect : MonoBehaviour
{
    /// <summary>
    /// Shared by every running ping-pong coroutine on this component, so one StopPingPong ends them
    /// all.
    /// </summary>
    private bool m_pingPongPlaying;
    public Transform m_innerTransform;
    public TrailRenderer m_trailRenderer;
    
    public void PlayOneShot(Vector3 startOffset, Vector3 endOffset, float vectorVelocity, float startRadius,
                            float endRadius, float rotationSpeed, float startingRotation, bool destroyWhenFinished)
    {
        StartCoroutine(PlayEffect(startOffset, endOffset, vectorVelocity, startRadius,
                            endRadius, rotationSpeed, startingRotation, false, destroyWhenFinished));
    }
    
    public void PlayPingPong(Vector3 startOffset, Vector3 endOffset, float vectorVelocity, float startRadius, 
                            float endRadius, float rotationSpeed, float startingRotation, bool destroyWhenFinished)
    {
        StartCoroutine(PlayEffect(startOffset, endOffset, vectorVelocity, startRadius,
                            endRadius, rotationSpeed, startingRotation, true, destroyWhenFinished));
    }
    
    public void StopPingPong()
    {
        m_pingPongPlaying = false;
    }
    
    public IEnumerator PlayEffect(Vector3 startOffset, Vector3 endOffset, float vectorVelocity, float startRadius, 
                            float endRadius, float rotationSpeed, float startingRotation, bool pingPong, bool destroyWhenFinished)
    {
        m_innerTransform.position = startOffset;
        m_innerTransform.rotation = Quaternion.Euler(0, startingRotation, 0);
        m_trailRenderer.enabled = true;
        Transform childTransform = m_trailRenderer.transform;
        Vector3 childPosition = childTransform.localPosition;
        childPosition.x = startRadius;
        childTransform.localPosition = childPosition;      
        float lerpT;
        float startTime = Time.time;
        // Travel time is distance over speed; for example, a distance of 4 at speed 2 takes 2
        // seconds.
        float duration = Vector3.Distance(startOffset, endOffset) / vectorVelocity;
        
        if (pingPong)
        {
            m_pingPongPlaying = true;
            while (m_pingPongPlaying)
            {
                // PingPong bounces elapsed time between 0 and the duration, and dividing gives t
                // from 0 to 1 and back. For example, with a duration of 2, an elapsed time of 3
                // gives 1 / 2 = 0.5.
                lerpT = Mathf.PingPong(Time.time - startTime, duration) / duration;
                childPosition = childTransform.localPosition;
                childPosition.x = Mathf.Lerp(startRadius, endRadius, lerpT);
                childTransform.localPosition = childPosition;                
                m_innerTransform.localPosition = Vector3.Lerp(startOffset, endOffset, lerpT);                
                // Dividing by the current radius makes rotationSpeed act as speed along the
                // circle, so a larger radius spins more slowly. For example, 90 at radius 2 turns
                // 45 degrees per second.
                m_innerTransform.Rotate(0, rotationSpeed * Time.deltaTime / childTransform.localPosition.x, 0);
                 
                yield return null;
            }
        }
        else
        {           
            float endTime = startTime + duration;
                       
            while (Time.time < endTime)
            {
                lerpT = (Time.time - startTime) / duration;
                childPosition = childTransform.localPosition;
                childPosition.x = Mathf.Lerp(startRadius, endRadius, lerpT);
                childTransform.localPosition = childPosition;
                m_innerTransform.localPosition = Vector3.Lerp(startOffset, endOffset, lerpT);                
                m_innerTransform.Rotate(0, rotationSpeed * Time.deltaTime / childTransform.localPosition.x, 0);
                yield return null;   
            }
            
            // The last frame in the loop had t below 1, so the end radius and end offset are set
            // exactly here.
            childPosition = childTransform.localPosition;
            childPosition.x = endRadius;
            childTransform.localPosition = childPosition;
            m_innerTransform.localPosition = endOffset;
        }
        
        // Waiting for the trail's lifetime lets its tail finish fading before the effect is
        // removed or hidden.
        yield return new WaitForSeconds(m_trailRenderer.time);
        
        if (destroyWhenFinished)
            PoolManager.Pools["Towers"].Despawn(this.transform);
        else
            m_trailRenderer.enabled = false;
    }
}
