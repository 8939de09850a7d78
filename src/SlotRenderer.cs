/*
 * Frames the slot camera on the slot mesh, sizing and lifting it by the mesh's bounding height.
 */
using UnityEngine;

public class SlotRenderer : MonoBehaviour
{
    public GrowablePlantProperties properties;
    public Camera slotCamera;
    public MeshFilter mesh;
    // Start is called before the first frame update
    void Start()
    {

        updateRenderCam();

    }

    public void updateRenderCam()
    {
        if (mesh.mesh == null)
        {
            return;
        }

        Bounds bounds = mesh.mesh.bounds;
        float height = bounds.size.y;

        // A mesh 0.02 tall gives an orthographic size of 2.3 and places the camera 10 units left
        // and 1.1 up.
        slotCamera.orthographicSize = height * 100 + .3f;
        slotCamera.transform.position = mesh.transform.position + new Vector3(-10, height * 50f + .1f, 0);
    }
}
