/*
 * Shows a message on its text for a given number of seconds and then hides the text through an
 * Invoke of Hide by name, so that string must match the method. The first instance becomes
 * Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    public static Toast Instance { get; private set; }

    void Awake()
    {
        if (Instance == null) Instance = this;
        else if (Instance != this) Destroy(gameObject);
    }

    [SerializeField] private Text text;

    // A new toast restarts the time of the one that shows.
    public void ShowToast(string message, float seconds)
    {
        text.text = message;
        text.gameObject.SetActive(true);
        CancelInvoke("Hide");
        Invoke("Hide", seconds);
    }

    private void Hide()
    {
        text.gameObject.SetActive(false);
    }
}
