using UnityEngine;

[System.Serializable]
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
            var drag = (TouchDrag)GetComponent(typeof(TouchDrag));
            drag.enabled = false;
        }
    }

    public void Update()
    {
        bool isTrue = true;
        if(obj){
            var cam = Camera.main;
            var index = 0;
            var touches = Input.touches;
            var camTransform = cam.transform;
            for (int count = touches.Length; index < count; index++) {
                var ray = Camera.main.ScreenPointToRay(touches[index].position);
                var hit = new RaycastHit();
                if(touches[index].phase==TouchPhase.Began){
                    if(Physics.Raycast(ray, out hit, 100)&&hit.collider.gameObject==obj)selected = true;
                } else if(touches[index].phase==TouchPhase.Moved){
                    if(selected==isTrue){
                        var local = camTransform.InverseTransformPoint(oT.position);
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
