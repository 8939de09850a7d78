/*
 * Spawns bubbles at random intervals while enabled and pops them on click. Each spawn picks a
 * random bubble material and stores its index on the Bubble. A later pop uses that index to choose
 * the matching smoke material for the particle effect. A left click raycasts from the main camera,
 * and hitting a rigidbody tagged Bubble spawns a particle and a randomly pitched sound, then
 * destroys the bubble. toggleBubbles flips spawning and shows the state on the tube and the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class DispenseBubbles : MonoBehaviour
{
    public GameObject bubble;
    public MeshRenderer tube;
    public Transform bubbleGroup;
    public GameObject popParticlePrefab;
    public Material[] bubbleMaterials;
    public Material[] smokeMaterials;

    public float rateMin = 1f;
    public float rateMax = 5f;
    public float bubbleDispenseForce;

    public GameObject soundPrefab;

    [SerializeField] public bool dispenseBubbles = true;
    public RawImage bubbleButton;


    /// <summary>
    /// Seconds until the next spawn; starting at .5 delays the first bubble by half a second.
    /// </summary>
    float sinceLastBubble = .5f;

    public void toggleBubbles()
    {
        dispenseBubbles = !dispenseBubbles;

        if (dispenseBubbles)
        {
            tube.enabled = true;
            bubbleButton.color = Color.white;
        } else
        {
            tube.enabled = false;
            bubbleButton.color = new Color(.2f, .2f, .2f);
        }
    }

    private void Update()
    {
        sinceLastBubble = sinceLastBubble - Time.deltaTime;
        // The countdown keeps falling below zero while spawning is off, so switching it back on
        // spawns a bubble at once.
        if(sinceLastBubble <= 0 && dispenseBubbles)
        {
            sinceLastBubble = Random.Range(rateMin, rateMax);
            GameObject thisBubble = Instantiate(bubble, transform.position, new Quaternion(), bubbleGroup);
            // The index also goes to the Bubble so that a pop uses smokeMaterials at the same
            // index, which therefore needs at least as many entries as bubbleMaterials.
            int materialIndex = Random.Range(0, bubbleMaterials.Length);
            thisBubble.GetComponent<MeshRenderer>().sharedMaterial = bubbleMaterials[materialIndex];
            thisBubble.GetComponent<Bubble>().setSmoke(materialIndex);

            // Starting at zero scale lets the Bubble component grow it to its random full size.
            thisBubble.transform.localScale = Vector3.zero;
            // X lies within ±force/4, Y between 0 and -force/10, and Z within ±force; a force of
            // 40 gives X in ±10, Y in -4..0 and Z in ±40.
            thisBubble.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-bubbleDispenseForce/4f, bubbleDispenseForce/4f), Random.Range(0, -bubbleDispenseForce/10f), Random.Range(-bubbleDispenseForce, bubbleDispenseForce)));
        }

        if (Input.GetMouseButtonDown(0))
        {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;


            // The return value is ignored; on a miss, hit keeps its default value with no
            // rigidbody, which the null check below handles.
            Physics.Raycast(ray, out hit);

            if (hit.rigidbody != null && hit.rigidbody.gameObject.tag == "Bubble")
            {
                //particle
                GameObject particle = Instantiate(popParticlePrefab, hit.transform.position, new Quaternion());
                // The burst copies the bubble's current scale, so popping a bubble that is still
                // growing gives a smaller effect.
                particle.transform.localScale = hit.transform.localScale;
                particle.GetComponent<ParticleSystemRenderer>().material = smokeMaterials[hit.rigidbody.GetComponent<Bubble>().getSmoke()];
                GameObject thisSound = Instantiate(soundPrefab, hit.transform.position, new Quaternion());
                thisSound.GetComponent<AudioSource>().pitch = Random.Range(.8f, 1.2f);
                //destroy
                Destroy(hit.rigidbody.gameObject);

            }

            
        }

    }
}
