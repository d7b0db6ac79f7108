using UnityEngine;

/// <summary>
/// Counts Duration seconds of play once Run is called; Finished stays true from the end of a run
/// until the next Run.
/// </summary>
public class Timer : MonoBehaviour
{
    private float elapsed;
    private bool running;

    public float Duration { get; set; }
    public bool Finished { get; private set; }

    public void Run()
    {
        elapsed = 0;
        running = true;
        Finished = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (running)
        {
            elapsed += Time.deltaTime;
            if (elapsed >= Duration)
            {
                running = false;
                Finished = true;
            }
        }
    }
}
