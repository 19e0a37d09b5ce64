using UnityEngine;

public class tk2dScaleRecursive : MonoBehaviour
{
    /// <summary>
    /// If this flag is set the hiearchy will be scaled on Start instead of in the editor.
    /// Use this if using something like Tk2dTextUtil.SetTextScale to set the scales at runtime.
    /// </summary>
    public bool scaleAtRuntime = false;
    
    public Vector3 scaleBy = Vector3.one;
    
    /// <summary>
    /// Calculates how to alter positions relative to the peers in the hierarchy so they maintain their correct spacing.
    /// </summary>
    public bool scaleLocalOffsets = true;
    
    /// <summary>
    /// Allows you to disable text mesh scaling.
    /// </summary>
    public bool scaleTextMeshes = true;
    
    void Start() {
      if (scaleAtRuntime) {
        Scale();
      }
    }
    
    /// <summary>
    /// Will scale the entire hierarchy recursively by the entered "scaleBy" 
    /// </summary>
    /// <param name="scaleInverted">Scales by the inverse of "scaleBy"</param>
    public void Scale(bool scaleInverted = false) {
      Vector3 scaleByModified = scaleBy;
      if (scaleInverted) {
        scaleByModified = new Vector3(1.0f/ scaleBy.x, 1.0f/ scaleBy.y, 1.0f/ scaleBy.z);
      }
      ScaleSpritesRecursive(scaleByModified);
      if (scaleLocalOffsets) {
        ScaleLocalPositions(scaleByModified);
      }
      if (scaleTextMeshes) {
        ScaleTextMeshesRecursive(scaleByModified);
      }
    }
    
    //! Calculates how to alter positions relative to the peers in the hierarchy so they maintain their correct spacing.
    void ScaleLocalPositions(Vector3 scaleBy) {
      var children = GetComponentsInChildren<Transform>(true);
      foreach(Transform child in children) {
        if (child != transform) {
                  Vector3 localScaleBy = scaleBy;
          
          // Remove horisontal offsets for horisontal GUIAnchors and vice versa for vertical offsets for vertical GUIAnchors
          GUIAnchor ga = child.GetComponent<GUIAnchor>();
          if (ga) {
            
            // Don't scale x axis for edge aligned
            if (ga.align == GUIAnchor.AnchorType.LEFT || ga.align == GUIAnchor.AnchorType.RIGHT) {
              localScaleBy.x = 1.0f;
            }
            // Don't scale y axis for edge aligned
            else if (ga.align == GUIAnchor.AnchorType.TOP || ga.align == GUIAnchor.AnchorType.BOTTOM) {
              localScaleBy.y = 1.0f;
            }
          }
          
          child.localPosition = Vector3.Scale(child.localPosition, localScaleBy);
        }
      }
    }
    
    void ScaleSpritesRecursive(Vector3 scaleBy) {
      var children = GetComponentsInChildren<tk2dBaseSprite>(true);
      foreach(tk2dBaseSprite s in children) {
        s.scale = Vector3.Scale( s.scale, scaleBy );
      }
    }
    
    void ScaleTextMeshesRecursive(Vector3 scaleBy) {
      var children = GetComponentsInChildren<tk2dTextMesh>(true);
      foreach(tk2dTextMesh child in children) {
                child.scale = Vector3.Scale( child.scale, scaleBy );
      }
    }
}
