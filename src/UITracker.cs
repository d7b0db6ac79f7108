using UnityEngine;

/// <summary>
/// Demand for water, food, education, health and entertainment, a tenth of the population each,
/// which ButtonLockout weighs against the supply of each building type.
/// </summary>
public class UITracker : MonoBehaviour
{
    private GameController gameCon;

    public float aWat;
    public float aFoo;
    public float aEdu;
    public float aHea;
    public float aEnt;

    private void Awake()
    {
        gameCon = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        aWat = aFoo = aEdu = aHea = aEnt = gameCon.population / 10f;
    }
}
