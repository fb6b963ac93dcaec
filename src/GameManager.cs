/*
 * Keeps the player's rubies, gold, gold per second and forge items, writes the ruby count to its
 * text, and saves through SaveManager when the application quits.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    void Awake()
    {
        // The first instance becomes Instance, and any later one destroys its whole object.
        if (Instance == null) Instance = this;
        else if (Instance != this) Destroy(gameObject);
    }

    [SerializeField] private Text rubiesText;
    public int rubies;
    public double gold;
    public double goldPerSec;
    public Item[] itemsToForge;

    public void RefreshRubies()
    {
        rubiesText.text = rubies.ToString();
    }

    // The player's net worth is the gold held.
    public double GetWorth()
    {
        return gold;
    }

    private void OnApplicationQuit()
    {
        SaveManager.Save();
    }
}
