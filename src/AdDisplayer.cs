/*
 * Asks the shared AdManager to show a banner when this object starts.
 */
using UnityEngine;

public class AdDisplayer : MonoBehaviour
{
    public void Start()
    {
        AdManager.ShowAds();
    }
}
