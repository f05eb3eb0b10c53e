using UnityEngine;

/// <summary>
/// Helper for the tutorial cursor animation.
/// </summary>
public class CursorTutorial : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// The event at the end of the cursor's animation: starts the drag stage of the tutorial.
    /// </summary>
    void CursorArrived() {
        GameState.main.CursorDrag();
    }

}
