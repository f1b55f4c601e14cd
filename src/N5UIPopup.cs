using UnityEngine;

/// <summary>
/// Base of popups. Open popups are counted so the game can ignore touches behind them. A
/// derived OnEnable or OnDisable must call the base one.
/// </summary>
public class N5UIPopup : MonoBehaviour
{
    private static int countOpen = 0;

    public static bool IsThereAny()
    {
        return countOpen > 0;
    }

    protected void OnEnable()
    {
        countOpen++;
    }

    protected void OnDisable()
    {
        countOpen--;
    }
}
