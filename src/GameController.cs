using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the village: its population, the buildings placed by BuildingPlacer and the speaker for
/// sound effects. Every building draws one new villager every 10 s of play.
/// </summary>
public class GameController : MonoBehaviour
{
    public int population;

    public List<GameObject> wells = new List<GameObject>();
    public List<GameObject> markets = new List<GameObject>();
    public List<GameObject> schools = new List<GameObject>();
    public List<GameObject> clinics = new List<GameObject>();
    public List<GameObject> theatres = new List<GameObject>();

    public AudioSource sfxSpeaker;

    // Building-seconds of play not yet turned into a villager.
    private float growth;

    // Update is called once per frame
    void Update()
    {
        growth += (wells.Count + markets.Count + schools.Count + clinics.Count + theatres.Count) * Time.deltaTime;
        population += (int)(growth / 10);
        growth %= 10;
    }
}
