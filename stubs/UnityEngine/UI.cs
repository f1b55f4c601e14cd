// Stand-in for the Unity engine: uGUI (Graphic, Text, Image, RawImage, Button) and UnityEvent with
// persistent calls kept as target and method name.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;
    }

    [Serializable]
    public class UnityEvent
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }

        // What a scene file stores: call method (with an optional string argument) on target.
        public void AddPersistent(Object target, string method, string arg = null)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = method, argument = arg });
        }

        public void Invoke()
        {
            object result;
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
                if (call.target && !EngineHost.Call(call.target, call.methodName, call.argument, out result))
                    Debug.LogError("Missing method " + call.methodName + " on " + call.target);
            foreach (UnityAction action in m_Listeners.ToArray())
            {
                try { action(); }
                catch (Exception e) { EngineHost.Report(e); }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    /// <summary>
    /// Nothing in this stub fires onClick, while Unity's Button invokes it on a pointer click when
    /// interactable.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }
}
