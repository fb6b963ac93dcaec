/*
 * Plays the open-cash clip once on its audio source; the first instance becomes Instance and any
 * later one destroys its object.
 */
using UnityEngine;

public class SfxManager : MonoBehaviour
{
    public static SfxManager Instance { get; private set; }

    void Awake()
    {
        if (Instance == null) Instance = this;
        else if (Instance != this) Destroy(gameObject);
    }

    [SerializeField] private AudioSource source;
    [SerializeField] private AudioClip openCashSound;

    public void PlayOpenCashSound()
    {
        source.PlayOneShot(openCashSound);
    }
}
