/*
 * A camera controller whose per-frame Update and drag handler have empty bodies.
 */
using UnityEngine;

public class FixingCameraController : BaseCameraController {
      
	void Update(){
    }

    void OnDragging(DragInfo dragInfo){}
}
