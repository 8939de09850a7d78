using UnityEngine;

/// <summary>
/// Grows a spawned bubble from zero scale to a random size and remembers which material index it
/// was given.
/// </summary>
public class Bubble : MonoBehaviour
{


    private float fullScale;

    private int materialIndex;


    // Start is called before the first frame update
    void Start()
    {
        fullScale = Random.Range(.4f, 1f);
    }

    // Update is called once per frame
    void Update()
    {
        // Moving 5% of the remaining gap each frame approaches fullScale without reaching it
        // exactly.
        transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(fullScale, fullScale, fullScale), .05f);
    }

    /// <summary>
    /// The index is also used to pick the matching smoke material on pop, so both material arrays
    /// must line up.
    /// </summary>
    public void setSmoke(int i)
    {
        materialIndex = i;
    }

    public int getSmoke()
    {
        return materialIndex;
    }
}
