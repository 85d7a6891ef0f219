/*
 * Lets a touch that starts on obj drag it along the world x axis, using its depth from the main
 * camera.
 */
using UnityEngine;

public class TouchDrag : MonoBehaviour
{
    public GameObject obj;
    private float radius;
    private Transform oT;
    private bool selected;
    private SphereCollider controller;
    private bool isKinematic;
    public void Awake()
    {
        if(obj)oT = obj.transform;
        else {
            // Without a target there is nothing to drag, so the component turns itself off.
            GetComponent<TouchDrag>().enabled = false;
        }
    }

    public void Update()
    {
        if(obj){
            var cam = Camera.main;
            var touches = Input.touches;
            for (int index = 0; index < touches.Length; index++) {
                var ray = cam.ScreenPointToRay(touches[index].position);
                RaycastHit hit;
                if(touches[index].phase==TouchPhase.Began){
                    // Raycast reports the closest hit within 100 units, so anything in front of
                    // obj blocks selection.
                    if(Physics.Raycast(ray, out hit, 100)&&hit.collider.gameObject==obj)selected = true;
                } else if(touches[index].phase==TouchPhase.Moved){
                    if(selected){
                        var local = cam.transform.InverseTransformPoint(oT.position);
                        // Reusing the object's camera-space z makes the screen point land at the
                        // object's own depth.
                        var world = cam.ScreenToWorldPoint(new Vector3(touches[index].position.x, touches[index].position.y, local.z));
                        var position = oT.position;
                        position.x = world.x;
                        oT.position = position;
                    }
                } else if(touches[index].phase==TouchPhase.Ended)selected = false;
            }
        }
    }
}
