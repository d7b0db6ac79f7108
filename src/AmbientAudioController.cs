using UnityEngine;

/// <summary>
/// Plays the attached AudioSource once after a random 10–30 s delay, then waits 300–1000 s between
/// plays.
/// </summary>
public class AmbientAudioController : MonoBehaviour
{
    private AudioSource source;
    private Timer audioDelayTimer;

    private void Awake()
    {
        source = gameObject.GetComponent<AudioSource>();
        audioDelayTimer = gameObject.AddComponent<Timer>();
    }

    // Start is called before the first frame update
    void Start()
    {
        audioDelayTimer.Duration = Random.Range(10f, 30f);
        audioDelayTimer.Run();
    }

    // Update is called once per frame
    void Update()
    {
        // The timer restarts only after a play begins, so a clip never overlaps itself.
        if (!source.isPlaying && audioDelayTimer.Finished)
        {
            source.Play();
            audioDelayTimer.Duration = Random.Range(300f, 1000f);
            audioDelayTimer.Run();
        }
    }
}
