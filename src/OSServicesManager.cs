using UnityEngine;

/**
 * \brief Entry point for all os help functions with in the game.
 *
 * After initialization it calls the initialistion of managers like 
 * the os score manager for getting one player score with all os.
 */
public class OSServicesManager : MonoBehaviour
{
    protected static OSServicesManager sInst = null;

    public static OSServicesManager Inst
    {
        get { return sInst; }
    }

    public OSStoreManager StoreManager { get; private set; }
    public OSScoreManager ScoreManager { get; private set; }


    private void Awake()
    {
        sInst = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Method to initialize all managers
    /// </summary>
    private void Start()
    {
        CreateScoreManager();
        CreateStoreManager();
    }

    /// <summary>
    /// See <see cref="OSStoreManager"/> for further information
    /// </summary>
    private void CreateStoreManager()
    {
        GameObject om = new GameObject("StoreManager");
        om.transform.parent = transform;
        StoreManager = om.AddComponent<OSStoreManager>();
        StoreManager.Initialize();
    }

    /// <summary>
    /// See <see cref="OSScoreManager"/> for further information
    /// </summary>
    private void CreateScoreManager()
    {
        GameObject om = new GameObject("ScoreManager");
        om.transform.parent = transform;
        ScoreManager = om.AddComponent<OSScoreManager>();
        ScoreManager.Initialize();
    }

    public static void Destroy()
    {
        sInst = null;
    }

    private void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            if (StoreManager != null
                && !StoreManager.StoreManagerInitialized)
            {
                StoreManager.Initialize();
            }
        }
    }
}
