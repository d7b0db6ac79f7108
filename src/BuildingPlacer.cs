/*
 * Lets the player drag a building onto the map. A left click on a tagged button object spawns a
 * preview copy that follows the mouse on the y = 0 plane. A second click, or a release after
 * holding the button longer than a quarter second, tries to place it. Placement succeeds only when
 * no enabled collider lies within 4 units of the preview; the preview is then swapped for the
 * matching built prefab, which is added to the matching list on the GameController. The grabbed
 * flag, the held preview and counter carry the state between frames.
 */
using UnityEngine;

public class BuildingPlacer : MonoBehaviour
{
    private Camera cam;
    /// <summary>
    /// True from the frame a preview is spawned until the frame its placement attempt ends.
    /// </summary>
    private bool grabbed;
    /// <summary>
    /// Preview instance that follows the mouse; null when the last click hit nothing grabbable.
    /// </summary>
    private GameObject held;

    /// <summary>
    /// Preview prefabs spawned on grab. Each must carry the same tag as its button, because
    /// placement picks the built prefab from the preview's tag.
    /// </summary>
    public GameObject well;
    public GameObject market;
    public GameObject school;
    public GameObject health;
    public GameObject theater;
    public GameObject bounder;

    /// <summary>
    /// Prefabs instantiated when a placement succeeds, one for each building kind.
    /// </summary>
    public GameObject rWell;
    public GameObject rMarket;
    public GameObject rSchool;
    public GameObject rHealth;
    public GameObject rTheater;

    private GameController gameCon;

    public AudioClip pickup;
    public AudioClip place;
    public AudioClip cantPlace;

    /// <summary>
    /// Seconds the current preview has been held. It is reset to 0 on each frame with nothing
    /// grabbed, and compared against 0.25 to tell a drag-and-release from a quick click.
    /// </summary>
    public float counter;

    /// <summary>
    /// Seeded with 0, so every run produces the same sequence of building rotations.
    /// </summary>
    public System.Random r;


    private void Awake()
    {
        // The GameController is looked up on the object tagged MainCamera; its building lists and
        // sfxSpeaker are used on every grab and placement.
        gameCon = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameController>();        
    }
    // Start is called before the first frame update
    void Start()
    {
        counter = 0;
        cam = Camera.main;
        r = new System.Random(0);
    }

    // Update is called once per frame
    void Update()
    {
        // The timer advances before input is read. A press-and-release shorter than 0.25 s
        // therefore leaves the preview held, and the player clicks again to place it. Example:
        // holding for 0.4 s gives counter 0.4 > 0.25, so the release places it.
        if (grabbed)
        {
            counter += Time.deltaTime;
        }
        else
        {
            counter = 0;
        }

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            if (!grabbed)
            {
                RaycastHit hit;
                Ray ray = cam.ScreenPointToRay(Input.mousePosition);

                // A hit on a collider with none of the five tags leaves held null, so nothing is
                // grabbed.
                if (Physics.Raycast(ray, out hit))
                {
                    //grab
                    if (hit.collider.tag == "Well")
                    {
                        held = Instantiate(well);
                        // The bounder is parented to the preview so it moves with it; for Market
                        // and HealthCenter it is shifted 2 and 1 units along world forward.
                        Instantiate(bounder, held.transform);                        
                    }
                    else if (hit.collider.tag == "Market")
                    {
                        held = Instantiate(market);
                        Instantiate(bounder, held.transform).transform.position += 2 * Vector3.forward;
                    }
                    else if (hit.collider.tag == "School")
                    {
                        held = Instantiate(school);
                        Instantiate(bounder, held.transform);
                    }
                    else if (hit.collider.tag == "HealthCenter")
                    {
                        held = Instantiate(health);
                        Instantiate(bounder, held.transform).transform.position += Vector3.forward;
                    }
                    else if (hit.collider.tag == "Theater")
                    {
                        held = Instantiate(theater);
                        Instantiate(bounder, held.transform);
                    }
                    else
                    {
                        held = null;
                    }

                    if(held != null)
                    {
                        grabbed = true;
                        // PlayOneShot layers the pickup sound over whatever the speaker is
                        // playing, while the place and fail paths below replace the speaker's clip
                        // and restart it.
                        gameCon.sfxSpeaker.PlayOneShot(pickup);

                        // Every collider under the preview, the bounder's included, is turned off
                        // so the preview cannot trip its own CheckSphere test or catch later
                        // raycasts.
                        Collider[] cols = held.GetComponentsInChildren<Collider>();
                        foreach(Collider col in cols)
                        {
                            col.enabled = false;
                        }
                    }
                }
            }
            else if(held != null)
            {
                // Any enabled collider within a 4-unit radius of the preview's position blocks
                // placement and sends control to the discard branch.
                if (!Physics.CheckSphere(held.transform.position, 4f))
                { 
                    //Place
                    if (held.tag == "Well")
                    {
                        // The built copy takes the preview's position and a random yaw from
                        // r.NextDouble(), a value in [0, 1) passed to Quaternion.EulerAngles,
                        // which reads its angles as radians.
                        GameObject b = Instantiate(rWell, held.transform.position, Quaternion.EulerAngles(0, (float)r.NextDouble(), 0));
                        // Only the built copy is registered in the GameController list; the
                        // preview is destroyed right after.
                        gameCon.wells.Add(b);
                        gameCon.sfxSpeaker.clip = place;
                        gameCon.sfxSpeaker.Play();

                        Destroy(held);                        
                    }
                    else if (held.tag == "Market")
                    {
                        GameObject b = Instantiate(rMarket, held.transform.position, Quaternion.EulerAngles(0, (float)r.NextDouble(), 0));
                        gameCon.markets.Add(b);
                        gameCon.sfxSpeaker.clip = place;
                        gameCon.sfxSpeaker.Play();

                        Destroy(held);                        
                    }
                    else if (held.tag == "School")
                    {
                        GameObject b = Instantiate(rSchool, held.transform.position, Quaternion.EulerAngles(0, (float)r.NextDouble(), 0));
                        gameCon.schools.Add(b);
                        gameCon.sfxSpeaker.clip = place;
                        gameCon.sfxSpeaker.Play();

                        Destroy(held);                        
                    }
                    else if (held.tag == "HealthCenter")
                    {
                        GameObject b = Instantiate(rHealth, held.transform.position, Quaternion.EulerAngles(0, (float)r.NextDouble(), 0));
                        gameCon.clinics.Add(b);
                        gameCon.sfxSpeaker.clip = place;
                        gameCon.sfxSpeaker.Play();

                        Destroy(held);                        
                    }
                    else if (held.tag == "Theater")
                    {
                        GameObject b = Instantiate(rTheater, held.transform.position, Quaternion.EulerAngles(0, (float)r.NextDouble(), 0));
                        gameCon.theatres.Add(b);
                        gameCon.sfxSpeaker.clip = place;
                        gameCon.sfxSpeaker.Play();

                        Destroy(held);                        
                    }
                }
                else
                {
                    //Destroy
                    Destroy(held);
                    gameCon.sfxSpeaker.clip = cantPlace;
                    gameCon.sfxSpeaker.Play();
                }
                // Cleared after every attempt, success or failure, so the follow-the-mouse block
                // below stops moving the destroyed preview and the next click starts a fresh grab.
                grabbed = false;
            }
        }
        else if(Input.GetKeyUp(KeyCode.Mouse0) && counter > 0.25 && grabbed && (held != null))
        {
            // Release path, reached only while grabbed after more than 0.25 s of holding; it runs
            // the same checks and outcomes as the click path.
            if (!Physics.CheckSphere(held.transform.position, 4f))
            {
                //Place
                if (held.tag == "Well")
                {
                    GameObject b = Instantiate(rWell, held.transform.position, Quaternion.EulerAngles(0, (float)r.NextDouble(), 0));
                    gameCon.wells.Add(b);
                    gameCon.sfxSpeaker.clip = place;
                    gameCon.sfxSpeaker.Play();

                    Destroy(held);
                }
                else if (held.tag == "Market")
                {
                    GameObject b = Instantiate(rMarket, held.transform.position, Quaternion.EulerAngles(0, (float)r.NextDouble(), 0));
                    gameCon.markets.Add(b);
                    gameCon.sfxSpeaker.clip = place;
                    gameCon.sfxSpeaker.Play();

                    Destroy(held);
                }
                else if (held.tag == "School")
                {
                    GameObject b = Instantiate(rSchool, held.transform.position, Quaternion.EulerAngles(0, (float)r.NextDouble(), 0));
                    gameCon.schools.Add(b);
                    gameCon.sfxSpeaker.clip = place;
                    gameCon.sfxSpeaker.Play();

                    Destroy(held);
                }
                else if (held.tag == "HealthCenter")
                {
                    GameObject b = Instantiate(rHealth, held.transform.position, Quaternion.EulerAngles(0, (float)r.NextDouble(), 0));
                    gameCon.clinics.Add(b);
                    gameCon.sfxSpeaker.clip = place;
                    gameCon.sfxSpeaker.Play();

                    Destroy(held);
                }
                else if (held.tag == "Theater")
                {
                    GameObject b = Instantiate(rTheater, held.transform.position, Quaternion.EulerAngles(0, (float)r.NextDouble(), 0));
                    gameCon.theatres.Add(b);
                    gameCon.sfxSpeaker.clip = place;
                    gameCon.sfxSpeaker.Play();

                    Destroy(held);
                }
            }
            else
            {
                //Destroy
                Destroy(held);
                gameCon.sfxSpeaker.clip = cantPlace;
                gameCon.sfxSpeaker.Play();
            }
            grabbed = false;
        }

        if (grabbed && (held != null))
        {
            // Input.mousePosition has z = 0, so adding the camera height sets the depth at which
            // ScreenToWorldPoint unprojects; for a camera looking straight down, that depth
            // reaches the ground.
            Vector3 screenPoint = Input.mousePosition;
            screenPoint.z += cam.transform.position.y;
            Vector3 pos = cam.ScreenToWorldPoint(screenPoint);
            // Height is forced to 0 so the preview sits on the ground plane whatever the camera
            // angle.
            pos.y = 0;

            held.transform.position = pos;
        }
        
        
    }
}
