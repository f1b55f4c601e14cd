using UnityEngine;

/// <summary>
/// State machine base: each state runs as the coroutine "<STATE>_STATE".
/// </summary>
public class LsState<T> : MonoBehaviour
{
    protected T m_State;

    public void SetNextState(T inState)
    {
        m_State = inState;
    }

    public void NextState()
    {
        StartCoroutine(m_State.ToString() + "_STATE");
    }

    public void Goto(T inState)
    {
        SetNextState(inState);
        NextState();
    }

    public T GetState()
    {
        return m_State;
    }
}
