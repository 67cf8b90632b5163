/*
 * Builds an endless horizontal backdrop by laying the prefabs end to end to the right of this
 * object's mesh. Each frame it moves the leftmost tile behind the rightmost one once that tile is
 * fully past the camera's left edge. The queue keeps tiles in left-to-right order, and currentRend
 * tracks the rightmost tile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackDropTile : MonoBehaviour
{
    [SerializeField]
    GameObject[] prefabs;

    Queue<Transform> tiledObjects;
    Vector3 moveAmount;
    Renderer currentRend;

    Transform nextMover;

    Camera cam;

    // Use this for initialization
    void Start()
    {
        tiledObjects = new Queue<Transform>();
        cam = Camera.main;

        currentRend = GetComponent<MeshRenderer>();

        for(int i = 0; i < prefabs.Length;i++)
        {
            if(prefabs[i] != null)
            {
                Transform newObject = Instantiate(prefabs[i]).transform;
                newObject.SetParent(transform);
                newObject.position = currentRend.transform.position;

                // Each tile goes one full width of the previous renderer to its right; if the
                // previous mesh is 10 wide at x 0, the new tile goes to x 10.
                moveAmount.x = currentRend.bounds.extents.x * 2;

                newObject.position += moveAmount;

                currentRend = newObject.GetComponent<MeshRenderer>();   

                tiledObjects.Enqueue(newObject);
            }
        }

        nextMover = tiledObjects.Peek();
    }
    
    // Update is called once per frame
    void Update()
    {
        if(nextMover != null)
        {
            // The left view edge is the camera x minus half the orthographic width; with the
            // camera at x 30, size 5 and aspect 2 it is 20, so a tile ending at 19 is moved.
            if(nextMover.GetComponent<Renderer>().bounds.max.x < cam.transform.position.x - cam.orthographicSize * cam.aspect)
            {
                if(currentRend == null)
                    currentRend = GetComponent<MeshRenderer>();
                moveAmount.x = currentRend.bounds.extents.x * 2;
                nextMover.position = currentRend.transform.position;
                nextMover.position += moveAmount;
                currentRend = nextMover.GetComponent<MeshRenderer>();

                // Enqueue then Dequeue moves the front tile to the back.
                tiledObjects.Enqueue(nextMover);
                tiledObjects.Dequeue();
                nextMover = tiledObjects.Peek();
                Debug.Log("Moved Backdrop");
            }
        }
        else
        {
            if(tiledObjects.Count > 0)
                nextMover = tiledObjects.Dequeue();
        }
    }
}
