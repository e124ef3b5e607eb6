using System;
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using UnityStandardAssets.ImageEffects;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Player logic that is kept across scene loads. It owns health, bolts, hurt and death effects and
/// the teleport zoom, and stores a checkpoint in data so a death can roll back to it.
/// </summary>
public class PlayerController : MonoBehaviour
{
	// Serializable class to hold saved data for the player between levels
	[Serializable]
	public class PersistedData
	{
		// The number of keys and bolts the player has
		public int keys;
		public int boltCount = 200;
		// HP
		public float health = 1f;
	}


	private static PlayerController inst = null;
	public static PlayerController Instance
	{
		get
		{
			// Resolved lazily from Player.T on first access. Teleporter.Start reaches
			// teleportMaterial through this.
			if (inst == null)
				inst = Player.T.GetComponent<PlayerController>();

			return inst;
		}
	}


	// Various sounds
	public AudioSource hurtSource;
	public AudioClip[] hurtClips;
	public AudioClip deathClip;
	// Effects
	public ColorCorrectionCurves hurtCurves;
	public VignetteAndChromaticAberration deathVignette;
	// Text for bolt count
	public Text boltText;

	// The time of the last completed crossbow shot
	private float crossBowElapsed;
	// Crossbow cooldown. The player can not shoot faster than this period
	public float crossBowCooldown = 0.25f;

	#region CrossBow
	// Property for the number of bolts. This updates the UI if it is set
	private int _crossBowBolts = 200;
	public int crossBowBolts
	{
		get
		{
			return _crossBowBolts;
		}
		set
		{
			_crossBowBolts = value;
			// boltText may be unassigned. The count still changes, only the text is skipped.
			if (boltText)
				boltText.text = _crossBowBolts.ToString();
		}
	}
	// The object that gets instantiated when the player shoots
	public Transform crossBowBoltPrefab;
	// The attachement to look at the center of the crossbow.
	public Transform crossBowBoltAttachment;
	#endregion

	// The number of deaths the player has since the last "checkpoint"
	private int deathsOnCurrentScene;
	// Prefab for the HUD
	public Transform CanvasPrefab;
	// The Material to animate for the health bar
	private Material healthBarMaterial;
	
	// Variables for animating the health bar between levels
	private float elapsedHealthBarSway;

	// Stores the last scene index. If the scene switches and this stays the same, the player has died
	private int lastSceneIndex;

	#region Hurt Effects
	// Remaining time of the death vignette animation
	private float deathVignetteTime;
	// Cooldown during which the player is flashing
	private float hurtCooldown;
	// Gui array of which to flash
	private bool right;
	private bool left;
	private bool down;
	private bool up;
	#endregion

	#region Zoom
	// Zoom effects. Gets called from teleporters
	private float startingFOV;
	private float outZoomT;
	#endregion

	// Teleporter material
	public Material teleportMaterial;
	private Color startingColor;
    private bool firstTimePlayerDataPersistence;

    #region inspector
    // Persist data on all levels for the player
    [SerializeField]
    public PersistedData data;

    // The current health bar percentage
    [SerializeField]
    private float _currentHealth = 1f;
	public float currentHealth
	{
		get
		{
			return _currentHealth;
		}
		set
		{
			// Every write reruns the colour grading, including the clamps in TakeDamage.
			_currentHealth = value;
            OnHealthChanged();
        }
	}
    #endregion

	void OnHealthChanged()
	{
		// Health 1 gives saturation 1. Health 0 gives 0.5.
		hurtCurves.saturation = currentHealth/2f + 0.5f;
		// The curve ends at health + 0.5, clamped to 0..1. At health 0.5 or more it ends at 1. At
		// health 0 it ends at 0.5, so red is full from half input.
		hurtCurves.redChannel = AnimationCurve.EaseInOut(0f,0f,Mathf.Clamp(currentHealth + 0.5f,0f,1f),1f);
		hurtCurves.UpdateParameters();
	}

	// The canvas object. Used to keep track of the last "checkpoint"
	private GUICanvas canvas;

	// Use this for initialization
	void Start()
	{
		// Get messages on new scene load
		SceneManager.sceneLoaded += SceneManager_sceneLoaded;
		
		// This is the first "checkpoint" since start of game, so here is where we assign
		// player data and make it persist through scene loads. "Remember That Persistence?"
		PersistPlayerData();

		// Must run before the first Update, which writes to canvas and healthBarMaterial without
		// null checks.
		DetectCanvas();

		// Record old FOV
		startingFOV = Camera.main.fieldOfView;
		// Record material color
		startingColor = teleportMaterial.GetColor("_EmissionColor");

		// Baseline for SceneManager_sceneLoaded. A later load of this same index is treated as a
		// death.
		lastSceneIndex = SceneManager.GetActiveScene().buildIndex;
	}

    /// <summary>
    /// Runs before Start, so the pedestals that Teleporter.Start assigns share this copy and the
    /// project asset is never pulsed.
    /// </summary>
    void Awake()
    {
        // Make a new material instancing off of the existing one, since we modify this over time
        teleportMaterial = new Material(teleportMaterial);
    }


    // Since the code that represents the player is persisted, but the UI is reinstantiated on each new level, we need to
    // detect the saved UI
    void DetectCanvas()
    {
        // Cleared first so a canvas from the previous scene is never reused.
        canvas = null;
        // Look for the UI of the current level
        GameObject gui = GameObject.FindGameObjectWithTag("Canvas");

        // We found the UI, so we use its canvas
        if (gui != null)
        {
            canvas = gui.GetComponent<GUICanvas>();
        }

        // We couldn't find the UI, so we instantiate a new one
        if (canvas == null)
        {
            // Create a new GUICanvas
            Transform tmp = Instantiate(CanvasPrefab);
            // CanvasPrefab must carry GUICanvas, because the HealthBar read below is
            // unconditional.
            canvas = tmp.GetComponent<GUICanvas>();
        }

        // Update the visuals to the correct values
        healthBarMaterial = canvas.HealthBar.material;
    }


    // Called on scene loaded. Currently this is the only place to handle player logic after loading/death
    void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
		// A new build index means a teleporter loaded a new level, so a new checkpoint is taken.
		// Update reloads the same index only after a death.
		if (lastSceneIndex != arg0.buildIndex)
		{
			lastSceneIndex = arg0.buildIndex;
			PersistPlayerData();
			deathsOnCurrentScene = 0;
		}
		else
		{
            // Since we're in the same scene as last time, we must logically have died, as teleporters change the scene index
			
			// Reset player data to the last checkpoint
			ResetPlayerData();
			// Gives back the movement and look that TakeDamage turned off on death.
			Player.Get<FirstPersonController>().m_dead = false;
		}

        // Runs on both paths because the HUD is recreated with every scene load.
        DetectCanvas();
    }

	// Animate the player teleporting through space
	public void AnimatedTeleport(Vector3 newPosition)
	{
		// Start the zoom animation, which is handled in Update()
		outZoomT = 3f;
		// The position is applied later in Update, during the zoom, not here.
		this.newPosition = newPosition;
	}

	// Target position of the teleport. Gets set through the AnimatedTeleport function
	private Vector3 newPosition;

	// Update is called once per frame
	void Update()
	{
		// A fall below y = -20 is fatal. Once health is 0, further calls are ignored.
		if (transform.position.y < -20f)
		{
			TakeDamage(1f);
		}

		// Increment crossbow physical timer
		crossBowElapsed += Time.deltaTime;
		// Increment UI timer
		elapsedHealthBarSway += Time.deltaTime;


		// Calculate health bar sway
		float xTexOffset = Mathf.Sin(elapsedHealthBarSway/2f)*0.35f + 0.35f + 0.15f;
		
		// Pulsate teleporter material
		float blend = (Mathf.Sin(Time.time*1.5f)+1)/2;
		// Blend runs 0..1 and repeats every 2π/1.5 seconds, about 4.2 seconds. This is the same
		// pulse as in Pulsate.
		teleportMaterial.SetColor("_EmissionColor",new Color(startingColor.r * blend,startingColor.g * blend,startingColor.b * blend));
		
		// Animated teleports
		if (outZoomT > 0)
		{
			// Get the normalized time (0f -> 1f)
			float normalizedTime = (3f - outZoomT)/3f;

			// Create a fluctuation in the zoom FOV. Zoom in and out repeatedly (according to sine function), while decreasing in intensity over time
			// multiplying by our normalized time (which reverses direction at the halfway point)
			float value = (Mathf.Sin(normalizedTime * 5f)+1)/2*Mathf.Pow(1f-normalizedTime,2);
			// At t = 0, value is 0.5, which adds 95 degrees. The (1 - t)² envelope brings it to 0
			// at t = 1.
			Camera.main.fieldOfView = value * 190f + startingFOV;

			// At the halfway point, move the player to its new transform position
			// This does create an off-by-one error through frames, but the decimal remainder is sufficiently small
			if (outZoomT-Time.deltaTime < 2.2 && outZoomT >= 2.2)
			{
				// Set player position
				Player.T.position = newPosition;
			}

			// Don't blow the bounds of the outzoom time or it negative
			outZoomT -= Time.deltaTime;
			// The last animated frame stops short of t = 1, so the FOV is set back exactly here.
			if (outZoomT <= 0)
			{
				Camera.main.fieldOfView = startingFOV;
			}
		}


		// When the player dies, deathVignetteTime is set to 2, which then decrements to 0.
		// We use this to trigger animations and other effects
		if (deathVignetteTime > 0f)
		{
			// Intensity ramps from 0 to 1 over the 2 seconds set in TakeDamage.
			deathVignette.intensity = 1f - deathVignetteTime/2;

			deathVignetteTime -= Time.deltaTime;
			if (deathVignetteTime <= 0f)
			{
				deathsOnCurrentScene += 1;
				// After the fifth death since the checkpoint, the checkpoint itself is raised: 100
				// bolts, full health and one key, and the count starts again. ResetPlayerData
				// applies them after the reload.
				if (deathsOnCurrentScene > 4)
				{
					deathsOnCurrentScene = 0;
					data.boltCount += 100;
					data.health = 1f;
					data.keys += 1;
				}
				deathVignette.intensity = 0f;
				// Reloading the same build index is what SceneManager_sceneLoaded reads as a
				// death.
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			}
		}



		// When the player is hurt, we set the hurtCooldown to 1. Decrement through time to animate fade across the screen
		if (hurtCooldown > 0)
		{
			// hurtCooldown falls from 1 to 0, so the overlays of the hit's sides fade over one
			// second. The others stay clear.
			canvas.HurtBottom.color = new Color(1f,1f,1f,down ? hurtCooldown : 0f);
			canvas.HurtTop.color = new Color(1f,1f,1f,up ? hurtCooldown : 0f);
			canvas.HurtLeft.color = new Color(1f,1f,1f,left ? hurtCooldown : 0f);
			canvas.HurtRight.color = new Color(1f,1f,1f,right ? hurtCooldown : 0f);

			hurtCooldown -= Time.deltaTime;
		}
		else
		{
			// Held at zero alpha, since the last fade frame can leave a small positive alpha.
			canvas.HurtBottom.color = new Color(1f,1f,1f,0f);
			canvas.HurtTop.color = new Color(1f,1f,1f,0f);
			canvas.HurtLeft.color = new Color(1f,1f,1f,0f);
			canvas.HurtRight.color = new Color(1f,1f,1f,0f);
		}



		// Set health bar using a texture offset
		healthBarMaterial.mainTextureOffset = new Vector2(xTexOffset,0.5f - currentHealth/2);

		// Shoot using the crossbow
		if (Input.GetButton("Fire1") && crossBowBolts > 0 && crossBowElapsed > crossBowCooldown)
		{
			// Bring number of bolts down by one for the UI and for the cost of using
			crossBowBolts--;

			// Spawn at position of crossBowBoltAttachment, with rotation of the camera
			Instantiate(crossBowBoltPrefab,crossBowBoltAttachment.transform.position,Camera.main.transform.rotation);

			// Reset timer
			crossBowElapsed = 0f;
		}
	}

	// Store this health and bolt count for the player upon new level load
	public void PersistPlayerData()
	{
        Debug.Log("Persisting Data");
		// Read through Player.Get, and includes the Keys count, so a checkpoint covers bolts,
		// health and keys.
		data.boltCount = Player.Get<PlayerController>().crossBowBolts;
		data.health = Player.Get<PlayerController>().currentHealth;
		data.keys = Player.Get<Keys>().count;
	}

	// Grab the last known health and bolt count on player death
	public void ResetPlayerData()
	{
        Debug.Log("Grabbing Data"); 
        // Goes through the properties so the bolt text and the colour grading refresh.
        crossBowBolts = data.boltCount;
        currentHealth = data.health;
        Player.Get<Keys>().count = data.keys;
	}

	// Add health and update seconday effects
	public void AddHealth(float health)
    {
        // Capped at 1 after the add.
        currentHealth += health;
		if (currentHealth > 1f)
			currentHealth = 1f;

		hurtCurves.saturation = currentHealth/2f + 0.5f;
		hurtCurves.redChannel = AnimationCurve.EaseInOut(0f,0f,Mathf.Clamp(currentHealth + 0.5f,0f,1f),1f);
		hurtCurves.UpdateParameters();
    }

    // Take damage, optionally specifying where the hit is coming from. This is used to determine which side to blur when hurt
    public void TakeDamage(float damage)
    {
		// Vector3.zero as the source trips the near-zero check and flashes all four sides.
		TakeDamage(damage,Vector3.zero);
    }

	public void TakeDamage(float damage, Transform from)
	{
		TakeDamage(damage,from.position);
	}

	public void TakeDamage(float damage, GameObject from)
	{
		TakeDamage(damage,from.transform.position);
	}

	public void TakeDamage(float damage, Vector3 from)
	{
		// Once dead, hits are ignored, so the death sound and vignette start only once.
		if (currentHealth <= 0f)
			return;

        // Reduce damage
		currentHealth -= damage;
        // Minimize health
		if (currentHealth < 0)
		{
			currentHealth = 0f;
		}


		// Get relative direction of hit
		right = false;
		left = false;
		up = false;
		down = false;
		
		// A source at Vector3.zero is TakeDamage(damage) without one, so just assume all directions
		Vector3 diff = from - Vector3.zero;
		if (diff.magnitude < 0.001f)
		{
			right = left = up = down = true;
		}

		// We're going to do some 2D math, with the dot products. See if we're above or below the hit w.r.t our world space direction forwards
		// We only care about z-axis
		float upDot = Vector3.Dot(from - transform.position,Camera.main.transform.forward);

		// Get Dot w.r.t our right (x-axis)
		float rightDot = Vector3.Dot(from - transform.position,Camera.main.transform.right);

        // Just arbitrary decimal check so we don't light up all the checks on small angles
        // If they're big enough, we light them up
		if (upDot > 0.3) up = true;
		if (upDot < -0.3) down = true;
		if (rightDot > 0.3) right = true;
		if (rightDot < -0.3) left = true;
		
		// Fallback: Some weird occasion when we don't actually hit any of our camera axis straight on, light everything up
        if (!left && !right && !up && !down)
        {
            right = left = up = down = true;
        }


		// This triggers the GUI animations between frames. The code is in the Update() 
		hurtCooldown = 1f;
        // Stopping first makes rapid hits restart the clip instead of overlapping.
        if (hurtSource.isPlaying)
        {
            hurtSource.Stop();
        }
        if (hurtClips.Length > 0)
        {
            // Picks a random clip per hit. An empty hurtClips plays nothing.
            hurtSource.clip = hurtClips[new System.Random().Next() % hurtClips.Length];
            hurtSource.Play();
        }

		// Player is dead.
		// (1) Deactivate the FPS controller, so we can no longer look around or move
		// (2) Play Death sound
		// (3) Trigger death animation, which is handled in Update()
		if (currentHealth <= 0)
		{
			// The hurt clip just started is cut so only the death clip is heard.
			Player.Get<FirstPersonController>().m_dead = true;
			hurtSource.Stop();
			hurtSource.clip = deathClip;
			hurtSource.Play();
			// Starts the 2-second vignette. Update reloads the scene when it runs out.
			deathVignetteTime = 2f;
		}

	}
}
