/*
 * Moves an object upward for liveTime seconds while it grows to scaleCoef times its size, then
 * destroys it; after startLoseVisibleTime a subclass hook receives a fade factor.
 */
using UnityEngine;

//у этого класса переопределены AfterStart и AfterUpdate 
//чтобы изменить порядок вызова и обеспечить подобие последовательной работы

public class UpItem : GuiItem {
    public float liveTime;
    public float startLoseVisibleTime;
    public float upSpeed;
    public float scaleCoef; 

    private Vector3 newScale;
    private Vector3 scaleDelta;
    private float timer;
    private Transform myTransform;

    protected override void AfterStart() {
        timer = 0;
        myTransform = this.transform;
        newScale = myTransform.localScale * scaleCoef;
        // For example, scale 1, scaleCoef 2 and liveTime 2 give a growth of 0.5 per second.
        scaleDelta = (newScale - transform.localScale) / liveTime;
    }

    protected override void AfterUpdate() {
        timer += Time.deltaTime;
        if (timer <= liveTime) {
            myTransform.position += myTransform.up * Time.deltaTime * upSpeed;
            myTransform.localScale += scaleDelta * Time.deltaTime;

            if (timer > startLoseVisibleTime) {
                // Falls from 1 to 0; for example, liveTime 2, startLoseVisibleTime 1 and timer 1.5
                // give 0.5.
                float coef = (liveTime - timer) / (liveTime - startLoseVisibleTime);
                ChangeInUpdate(coef);
            }
        } else {
            GameObject.Destroy(this.gameObject);
        }
    }

    protected virtual void ChangeInUpdate(float coef) { 
    }

}
