// Stands in for the EZ GUI asset (UIButton, UIStateToggleBtn, SpriteText, UIScrollList, UIListItem,
// UITextField, EZScreenPlacement, IUIObject, IKeyFocusable, UIManager): controls keep their texts, colours
// and sizes as plain state; a tap on a control invokes its method by name and its value-changed delegates.
using System.Collections.Generic;
using UnityEngine;

public interface IUIObject
{
    GameObject gameObject { get; }
    Transform transform { get; }
    object data { get; set; }
    bool controlIsEnabled { get; set; }
}

public interface IUIListObject : IUIObject { }

public interface IKeyFocusable
{
    string Content { get; }
}

public delegate void EZValueChangedDelegate(IUIObject obj);

/// <summary>What the tappable controls share.</summary>
public class AutoSpriteControlBase : MonoBehaviour, IUIObject
{
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    public float width, height;
    public Color color = Color.white;
    public object data { get; set; }
    bool m_controlIsEnabled = true;
    public bool controlIsEnabled { get { return m_controlIsEnabled; } set { m_controlIsEnabled = value; } }
    protected string m_text = "";
    public virtual string Text { get { return m_text; } set { m_text = value ?? ""; } }
    EZValueChangedDelegate m_changed;

    public void AddValueChangedDelegate(EZValueChangedDelegate del) { m_changed += del; }
    public void RemoveValueChangedDelegate(EZValueChangedDelegate del) { m_changed -= del; }
    public void SetColor(Color c) { color = c; }
    public void SetSize(float w, float h) { width = w; height = h; }

    /// <summary>A tap: nothing on a disabled control or an inactive object; else the method by name, then the delegates.
    /// It goes through whatever the time scale.</summary>
    public virtual bool Tap()
    {
        if (!controlIsEnabled || !gameObject.activeInHierarchy) return false;
        OnTapped();
        if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke)) Engine.Call(scriptWithMethodToInvoke, methodToInvoke);
        if (m_changed != null) m_changed(this);
        return true;
    }
    protected virtual void OnTapped() { }
}

public class UIButton : AutoSpriteControlBase { }

public class UIListItem : UIButton, IUIListObject { }

/// <summary>A button that steps through its states on each tap.</summary>
public class UIStateToggleBtn : AutoSpriteControlBase
{
    public string[] m_stateNames = { "On", "Off" };
    int m_state;
    public int StateNum { get { return m_state; } }
    public string StateName { get { return m_stateNames[m_state]; } }
    public void SetToggleState(int s) { m_state = Mathf.Clamp(s, 0, m_stateNames.Length - 1); }
    public void SetToggleState(string stateName) { int i = System.Array.IndexOf(m_stateNames, stateName); if (i >= 0) m_state = i; }
    public void ToggleState() { m_state = (m_state + 1) % m_stateNames.Length; }
    protected override void OnTapped() { ToggleState(); }
}

public class SpriteText : MonoBehaviour
{
    string m_text = "";
    public float maxWidth;
    public Color color = Color.white;
    public string Text { get { return m_text; } set { m_text = value ?? ""; } }
    public void SetColor(Color c) { color = c; }
}

public class UITextField : AutoSpriteControlBase, IKeyFocusable
{
    public delegate void CommitDelegate(IKeyFocusable control);
    CommitDelegate m_commit;
    public string Content { get { return Text; } }
    public void SetCommitDelegate(CommitDelegate del) { m_commit = del; }
    /// <summary>The user typed this text and confirmed it.</summary>
    public void Commit(string text)
    {
        Text = text;
        if (m_commit != null) m_commit(this);
    }
}

public class UIScrollList : MonoBehaviour
{
    readonly List<IUIListObject> m_items = new List<IUIListObject>();
    float m_scrollPosition;
    public float ScrollPosition { get { return m_scrollPosition; } }
    public int Count { get { return m_items.Count; } }
    public IUIListObject GetItem(int index) { return m_items[index]; }

    /// <summary>Instantiates the prefab as the list's last item.</summary>
    public IUIListObject CreateItem(GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.transform.parent = transform;
        IUIListObject item = go.GetComponent(typeof(IUIListObject)) as IUIListObject ?? go.AddComponent<UIListItem>();
        m_items.Add(item);
        RepositionItems();
        return item;
    }
    /// <summary>Stacks the items downward by their heights.</summary>
    public void RepositionItems()
    {
        float y = 0;
        foreach (IUIListObject item in m_items)
        {
            item.transform.localPosition = new Vector3(0, -y, 0);
            var c = item as AutoSpriteControlBase;
            y += c != null && c.height > 0 ? c.height : 1;
        }
    }
    public void ScrollListTo(float pos) { m_scrollPosition = Mathf.Clamp01(pos); }
    public void ClearList(bool destroy)
    {
        if (destroy) foreach (IUIListObject item in m_items) Object.Destroy(item.gameObject);
        m_items.Clear();
    }
}

/// <summary>Places its object at a screen position through the render camera (y measured downward).</summary>
public class EZScreenPlacement : MonoBehaviour
{
    public Vector3 screenPos;
    public Camera renderCamera;
    public void PositionOnScreen()
    {
        Camera cam = renderCamera != null ? renderCamera : Camera.main;
        if (cam == null) return;
        Vector3 world = cam.ScreenToWorldPoint(new Vector3(screenPos.x, -screenPos.y, 0));
        Vector3 p = transform.position;
        Vector3 local = Quaternion.Inverse(cam.transform.rotation) * (p - cam.transform.position);
        transform.position = world + cam.transform.forward * local.z;
    }
}

public class UIManager : MonoBehaviour
{
    public float dragThreshold = 8;
}

namespace UnityEngine
{
    public static partial class Host
    {
        /// <summary>Taps the control on the active object of that name; false when there is none or it is disabled.</summary>
        public static bool Press(string name)
        {
            GameObject go = GameObject.Find(name);
            var control = go == null ? null : go.GetComponent<AutoSpriteControlBase>();
            bool done = control != null && control.Tap();
            Engine.EndOfFrame();
            return done;
        }
        /// <summary>A press and hold on the active object of that name: its scripts hear ButtonHeld.</summary>
        public static bool Hold(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) return false;
            Engine.SendMessage(go, "ButtonHeld", null);
            Engine.EndOfFrame();
            return true;
        }
        /// <summary>Types text into the active text field of that name and commits it.</summary>
        public static bool TypeText(string name, string text)
        {
            GameObject go = GameObject.Find(name);
            var field = go == null ? null : go.GetComponent<UITextField>();
            if (field == null) return false;
            field.Commit(text);
            Engine.EndOfFrame();
            return true;
        }
    }
}
