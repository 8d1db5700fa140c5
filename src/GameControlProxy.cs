/*
 * Component whose only content is a public, serialized GameControl reference.
 */
using System;

[Serializable]
public class GameControlProxy : UnityEngine.MonoBehaviour
{
    public GameControl m_gameControl;
}
