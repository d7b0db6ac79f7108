/*
 * Keeps the five build buttons in step with the town each frame. It reads the population and
 * building lists from the GameController and the values aWat, aFoo, aEdu, aHea and aEnt from the
 * UITracker, then shows each button as usable or faded. A button is usable when there are no
 * buildings of its kind yet or when the capped output of the existing ones clears the tracker
 * value; every kind except wells must also be unlocked by population first. Enabling restores full
 * alpha and turns the button's colliders on, while disabling fades it and turns them off so
 * physics raycasts pass it by.
 */
using UnityEngine;

public class ButtonLockout : MonoBehaviour
{
    private GameController gameCon;
    [SerializeField] private UITracker ui_tracker;
    /// <summary>
    /// Copy of GameController.population, refreshed at the start of each Update.
    /// </summary>
    private int currentPop;

    /// <summary>
    /// Base output for each building kind; updateButtonLocks caps each kind's total at 1.5 times
    /// this value.
    /// </summary>
    public int wellOutput = 10;
    public int marketOutput = 15;
    public int schoolOutput = 25;
    public int clinicOutput = 35;
    public int theatreOutput = 45;

    [SerializeField] private GameObject well;
    [SerializeField] private GameObject market;
    [SerializeField] private GameObject school;
    [SerializeField] private GameObject clinic;
    [SerializeField] private GameObject theatre;

    /// <summary>
    /// Population unlocks; once set they stay set, since only resetLocks clears them.
    /// </summary>
    public bool market_unlock = false;
    public bool school_unlock = false;
    public bool clinic_unlock = false;
    public bool theatre_unlock = false;

    /// <summary>
    /// These flags mirror each button's current look and collider state. The enable and disable
    /// methods return early when the flag already matches.
    /// </summary>
    public bool well_enabled = false;
    public bool market_enabled = false;
    public bool school_enabled = false;
    public bool clinic_enabled = false;
    public bool theatre_enabled = false;

    // Start is called before the first frame update
    void Start()
    {
        currentPop = 0;
        // Start runs before the first Update, so gameCon is set before updateButtonLocks reads its
        // lists.
        gameCon = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameController>();
        resetLocks();
    }

    // Update is called once per frame
    void Update()
    {
        // Locks are evaluated before unlocks. A button unlocked in this frame is therefore first
        // shown as usable on the next frame.
        currentPop = gameCon.population;
        updateButtonLocks();
        updateUnlocks();
    }

    /// <summary>
    /// For each kind, sums count × output × a factor for that kind (0.5 for wells and markets, 0.2
    /// for schools, 0.15 for clinics, 0.10 for theatres). The sum is capped at 1.5 × output and
    /// compared with the matching UITracker value.
    /// </summary>
    private void updateButtonLocks()
    {
        int totalWells = gameCon.wells.Count; int totalMarkets = gameCon.markets.Count; int totalSchools = gameCon.schools.Count;
        int totalClinics = gameCon.clinics.Count; int totalTheatres = gameCon.theatres.Count;
        double wOut = 0.0; double marOut = 0.0; double scOut = 0.0;
        double clOut = 0.0; double theOut = 0.0;

        //Wells
        double wellBonus = wellOutput * totalWells * 0.5;
        // Example: 2 wells give 10 × 2 × 0.5 = 10, below the cap of 15, so wOut is 10; 4 wells
        // give 20, which is capped to 15.
        if (wellBonus < 1.5 * wellOutput) wOut = wellBonus;
        else wOut = 1.5 * wellOutput;
        // Wells need no unlock and pass with >=, while the other kinds need their unlock and a
        // strictly greater output; having zero buildings of a kind passes the output test.
        if (wOut >= ui_tracker.aWat || totalWells < 1)
        {
            enableWells();
        }
        else
        {
            disableWells();
        }

        //Markets
        double mktBonus = marketOutput * totalMarkets * 0.5;
        if (mktBonus < 1.5 * marketOutput) marOut = mktBonus;
        else marOut = 1.5 * marketOutput;
        if ((marOut > ui_tracker.aFoo && market_unlock) || (totalMarkets < 1 && market_unlock))
        {
            enableMarkets();
        }
        else
        {
            disableMarkets();
        }

        //SChools
        double scBonus = schoolOutput * totalSchools * 0.2;
        // Example: 3 schools give 25 × 3 × 0.2 = 15, under the 37.5 cap, so the button is usable
        // only while aEdu is below 15.
        if (scBonus < 1.5 * schoolOutput) scOut = scBonus;
        else scOut = 1.5 * schoolOutput;
        if ((scOut > ui_tracker.aEdu && school_unlock) || (totalSchools < 1 && school_unlock))
        {
            enableSchools();
        }
        else
        {
            disableSchools();
        }

        //Clinics
        double clBonus = clinicOutput * totalClinics * 0.15;
        // With factor 0.15, the 52.5 cap is first reached at 10 clinics (35 × 10 × 0.15 = 52.5).
        if (clBonus < 1.5 * clinicOutput) clOut = clBonus;
        else clOut = 1.5 * clinicOutput;
        if ((clOut > ui_tracker.aHea && clinic_unlock) || (totalClinics < 1 && clinic_unlock))
        {
            enableClinics();
        }
        else
        {
            disableClinics();
        }

        //Theatres
        double thBonus = theatreOutput * totalTheatres * 0.10;
        // Theatres reach their 67.5 cap at 15 buildings: 45 × 15 × 0.10 = 67.5.
        if (thBonus < 1.5 * theatreOutput) theOut = thBonus;
        else theOut = 1.5 * theatreOutput;
        if ((theOut > ui_tracker.aEnt && theatre_unlock) || (totalTheatres < 1 && theatre_unlock))
        {
            enableTheatres();
        }
        else
        {
            disableTheatres();
        }
    }

    /// <summary>
    /// Returns true only when it changed the button. The guard stops it from rewriting materials on
    /// every frame the button stays usable.
    /// </summary>
    private bool enableWells()
    {
        if (well_enabled) return false;

        MeshRenderer[] renderers = well.GetComponentsInChildren<MeshRenderer>();
        foreach(MeshRenderer renderer in renderers)
        {
            // renderer.material gives this renderer its own material instance, so only this
            // button's alpha changes.
            Color color = renderer.material.color;
            renderer.material.color = new Color(color.r, color.g, color.b, 1);
        }

        // Colliders are turned back on so raycasts can hit the button again.
        Collider[] colliders = well.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = true;
        }

        well_enabled = true;
        return true;
    }

    /// <summary>
    /// Reverses enableWells; wells fade to alpha 0.2, while the other kinds fade to 0.3.
    /// </summary>
    private bool disableWells()
    {
        if (!well_enabled) return false;


        MeshRenderer[] renderers = well.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            Color color = renderer.material.color;
            renderer.material.color = new Color(color.r, color.g, color.b, 0.2f);
        }

        Collider[] colliders = well.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = false;
        }

        well_enabled = false;
        return true;
    }

    /// <summary>
    /// Same pattern as the well methods, applied to the market button; the school, clinic and
    /// theatre pairs below follow it too.
    /// </summary>
    private bool enableMarkets()
    {
        if (market_enabled) return false;

        MeshRenderer[] renderers = market.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            Color color = renderer.material.color;
            renderer.material.color = new Color(color.r, color.g, color.b, 1);
        }

        Collider[] colliders = market.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = true;
        }

        market_enabled = true;
        return true;
    }

    private bool disableMarkets()
    {
        if (!market_enabled) return false;

        MeshRenderer[] renderers = market.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            Color color = renderer.material.color;
            renderer.material.color = new Color(color.r, color.g, color.b, 0.3f);
        }

        Collider[] colliders = market.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = false;
        }

        market_enabled = false;
        return true;
    }

    private bool enableSchools()
    {
        if (school_enabled) return false;

        MeshRenderer[] renderers = school.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            Color color = renderer.material.color;
            renderer.material.color = new Color(color.r, color.g, color.b, 1);
        }

        Collider[] colliders = school.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = true;
        }

        school_enabled = true;
        return true;
    }

    private bool disableSchools()
    {
        if (!school_enabled) return false;

        MeshRenderer[] renderers = school.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            Color color = renderer.material.color;
            renderer.material.color = new Color(color.r, color.g, color.b, 0.3f);
        }

        Collider[] colliders = school.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = false;
        }

        school_enabled = false;
        return true;
    }

    private bool enableClinics()
    {
        if (clinic_enabled) return false;

        MeshRenderer[] renderers = clinic.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            Color color = renderer.material.color;
            renderer.material.color = new Color(color.r, color.g, color.b, 1);
        }

        Collider[] colliders = clinic.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = true;
        }

        clinic_enabled = true;
        return true;
    }

    private bool disableClinics()
    {
        if (!clinic_enabled) return false;

        MeshRenderer[] renderers = clinic.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            Color color = renderer.material.color;
            renderer.material.color = new Color(color.r, color.g, color.b, 0.3f);
        }

        Collider[] colliders = clinic.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = false;
        }

        clinic_enabled = false;
        return true;
    }

    private bool enableTheatres()
    {
        if (theatre_enabled) return false;

        MeshRenderer[] renderers = theatre.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            Color color = renderer.material.color;
            renderer.material.color = new Color(color.r, color.g, color.b, 1);
        }

        Collider[] colliders = theatre.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = true;
        }

        theatre_enabled = true;
        return true;
    }

    private bool disableTheatres()
    {
        if (!theatre_enabled) return false;

        MeshRenderer[] renderers = theatre.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderers)
        {
            Color color = renderer.material.color;
            renderer.material.color = new Color(color.r, color.g, color.b, 0.3f);
        }

        Collider[] colliders = theatre.GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = false;
        }

        theatre_enabled = false;
        return true;
    }

    /// <summary>
    /// Each flag is first set to the opposite of the wanted state, because each enable and disable
    /// call returns early when its flag already matches. This forces every button to be redrawn:
    /// wells usable, the rest faded.
    /// </summary>
    private void resetLocks()
    {
        market_unlock = false;
        school_unlock = false;
        clinic_unlock = false;
        theatre_unlock = false;

        well_enabled = false;
        market_enabled = true;
        school_enabled = true;
        clinic_enabled = true;
        theatre_enabled = true;

        enableWells();
        disableMarkets();
        disableSchools();
        disableClinics();
        disableTheatres();
    }

    /// <summary>
    /// Several unlocks can fire in one frame. Example: a population jump from 0 to 120 unlocks
    /// markets (5), schools (25) and clinics (100) together, while theatres wait for 500.
    /// </summary>
    private void updateUnlocks()
    {
        if (!market_unlock && currentPop >= 5)
        {
            market_unlock = true;
        }

        if (!school_unlock && currentPop >= 25)
        {
            school_unlock = true;
        }

        if (!clinic_unlock && currentPop >= 100)
        {
            clinic_unlock = true;
        }

        if (!theatre_unlock && currentPop >= 500)
        {
            theatre_unlock = true;
        }
    }
}
