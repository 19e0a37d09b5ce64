/*
 * Base class for objects placed on the map view, such as MapCity, that keeps each object's
 * transform in line with the view. Positions given to Init or SetPosition are scaled by
 * MapMenu.MAPSCALE. updatePosition turns them into screen points through MapMenu, keeping the z
 * set by foreground/background ordering. Update repositions the object and reruns LOD whenever the
 * viewer reports a changed view. Select and Deselect keep the viewer's selectedElement and
 * previousElement in step, and subclasses fill in updateElement and updateLOD.
 */
using UnityEngine;


public abstract class MapElement : MonoBehaviour
{
    /// <summary>
    /// These z values are stored in localZ by SetOrderTo and reapplied on every updatePosition.
    /// </summary>
    protected const float FOREGROUND_Z = -0.6f;
    protected const float BACKGROUND_Z = -0.5f;

    public Vector2 position;

    private Transform myTransform;

    private float localZ;

    protected bool selected = false;

    #region HelperFunctions

    protected MenuManager _menuManager;
    /// <summary>
    /// The MenuManager is looked up lazily on first access and cached, because FindObjectOfType
    /// scans the scene.
    /// </summary>
    public MenuManager menuManager
    {
        get
        {
            if (_menuManager == null)
            {
                _menuManager = FindObjectOfType<MenuManager>();
            }
            return _menuManager;
        }
    }

    protected MapMenu _mapViewer;
    public MapMenu mapViewer
    {
        get
        {
            if (_mapViewer == null)
            {
                _mapViewer = FindObjectOfType<MapMenu>();
            }
            return _mapViewer;
        }
    }
    #endregion

    #region MonoFunctions
    void Start()
    {
        // Until the transform is cached here, updatePosition and SetOrderTo only store values.
        // Start then applies the stored position and z.
        myTransform = gameObject.transform;
        
        updatePosition();
        updateLOD(mapViewer.currentZoom);
    }
    #endregion
    #region MeatFunctions
    public void Init(Vector2 position)
    {
        SetPosition(position);

    }

    public void SetPosition(Vector2 position)
    {
        // Scaling happens here, so callers pass unscaled map coordinates. With a MAPSCALE of 2,
        // (3,4) is stored as (6,8).
        this.position = ConvertPosition(position);
        updatePosition();
    }

    public void SetPosition(Vector3 position)
    {
        // The Vector3 overload takes x and z and drops y.
        SetPosition(new Vector2(position.x, position.z));
    }

    public static Vector2 ConvertPosition(Vector2 position)
    {
		return position*MapMenu.MAPSCALE;
    }

    public void SetToFG()
    {
        // Every driver and the player truck are pushed back first, so only this element stays at
        // the foreground z.
        foreach (MapDriver element in mapViewer.drivers)
        {
            element.SetToBG();
        }
        if (mapViewer.playerTruck)
        {
            mapViewer.playerTruck.SetToBG();
        }
        SetOrderTo(FOREGROUND_Z);
        Debug.Log("FOREGROUND!");
    }

    public void SetToBG()
    {
        SetOrderTo(BACKGROUND_Z);
        Debug.Log("BACKGROUND!");
    }

    private void SetOrderTo(float z)
    {
        localZ = z;

        if (myTransform)
        {
            myTransform.localPosition = new Vector3(myTransform.localPosition.x, myTransform.localPosition.y, z);
        }

    }
    #endregion

	void Update(){
		// The element is repositioned only when the viewer flags a view change, which saves work
		// on still frames.
		if(mapViewer.viewChanged){
			updatePosition();
			updateLOD(mapViewer.currentZoom);
		}
	
	}

    //interaction


    #region Clickable

    public virtual void Select()
    {
        // The previous element is deselected before this one takes its place. This also happens
        // when it is the same element, so a MapCity runs its Deselect refresh before reselecting.
        if (mapViewer.selectedElement != null)
        {
            mapViewer.selectedElement.Deselect();
        }
        mapViewer.selectedElement = this;
        selected = true;
    }

    public virtual void Deselect()
    {
        selected = false;
        mapViewer.previousElement = this;
    }

    #endregion

    #region LOD
    protected virtual void updatePosition()
    {
      
        Vector3 mapPosition = mapViewer.MapPointToScreenPoint(position, true);
        // The screen z is replaced by localZ, so repositioning keeps the foreground/background
        // ordering.
        mapPosition.z = localZ;


        if (myTransform != null)
        {
            myTransform.localPosition = mapPosition;
        }
    }

    public void Blink()
    {
        // Blinking needs a ButtonPulsar on the same GameObject; without one, only a warning is
        // logged.
        ButtonPulsar pulsar = GetComponent<ButtonPulsar>();
        if (pulsar)
        {
            pulsar.StartPulse();
        }
        else
        {
            Debug.LogWarning("Trying to let the MapElement blink without a ButtonPulsar!");
        }
    }

    public void StopBlinking()
    {
        ButtonPulsar pulsar = GetComponent<ButtonPulsar>();
        if (pulsar)
        {
            pulsar.StopPulse(false);
        }
        else
        {
            Debug.LogWarning("Trying to let the MapElement blink without a ButtonPulsar!");
        }
    }

    protected virtual void updateLOD(float zoom)
    {
    }

    public virtual void updateElement() { }
    #endregion
}
