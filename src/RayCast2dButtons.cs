/*
 * Passes left mouse clicks to buttons placed in the scene: a ray from myCamera through the cursor
 * is tested against all colliders, and the first hit in the returned array that has a Gui2dbutton
 * runs makeButtonAction, after which break stops the search.
 */
using UnityEngine;

public class RayCast2dButtons : MonoBehaviour
{

    public Camera myCamera;

    // Update is called once per frame
    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = myCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] raycastHits = Physics.RaycastAll(ray);
            foreach (RaycastHit raycastHit in raycastHits)
            {
                Gui2dbutton button = raycastHit.transform.GetComponent<Gui2dbutton>();
                if (button != null) 
                {
                    button.makeButtonAction();
                    break;
                }
            }
        }
    }
}
