/*
 * Popups wait in a list, and each Update with nothing shown builds the next one under the manager:
 * a text object plus one button object per button.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using VRWeb.Core;

namespace VRWeb.UI;

/// <summary>Shows one popup at a time, the highest priority waiting first; a button runs its callback and closes the popup.</summary>
public class PopupManager : HopperManagerMonoBehaviour<PopupManager>
{
    private readonly List<Popup> m_Waiting = new List<Popup>();
    private GameObject m_Shown;

    private void Awake() => RegisterManager();

    public void ShowPopup(Popup popup) => m_Waiting.Add(popup);

    private void Update()
    {
        if (m_Shown != null || m_Waiting.Count == 0)
        {
            return;
        }
        // OrderByDescending is stable, so among equal priorities the popup queued first shows
        // first.
        Popup popup = m_Waiting.OrderByDescending(waiting => waiting.Priority).First();
        m_Waiting.Remove(popup);
        m_Shown = new GameObject("Popup");
        m_Shown.transform.SetParent(transform);
        m_Shown.AddComponent<TMP_Text>().text = popup.Title + ": " + popup.Message;
        // A popup without buttons gets a single Close button with no callback.
        foreach (Elements.Button button in popup.Buttons.Length > 0 ? popup.Buttons : new[] { Elements.Button.CreateTextButton("Close", null) })
        {
            GameObject element = new GameObject(button.Text);
            element.transform.SetParent(m_Shown.transform);
            element.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                button.Callback?.Invoke();
                Destroy(m_Shown);
                m_Shown = null;
            });
        }
    }
}
