/*
 * Shows frame-rate statistics in a GUIText on the same object. Every frame adds that frame's rate
 * to a running total. About once a second it averages the total into the current, running average,
 * minimum and maximum values and writes them as text.
 */
using UnityEngine;

public class Fps : MonoBehaviour {
    private int fps;

    private int maxFps;
    /// <summary>
    /// Starts high so that the first one-second sample becomes the minimum.
    /// </summary>
    private int minFps = 10000;

    private int count;
    private int average;

    private float timer;
    private float accum;
    private float frames;

    private long sum;

    private GUIText guiText;

    // Use this for initialization
    void Start() {
       if (this.gameObject.GetComponent<GUIText>() != null)
	   {
         guiText = this.gameObject.GetComponent<GUIText>();
	   }
    }
	
    // Update is called once per frame
    void Update() {
        if (guiText != null)
        {
            this.timer += Time.deltaTime;
            // Adds the frame's rate scaled by timeScale; for example, timeScale 1 and a 0.02 s
            // unscaled delta add 50.
            this.accum += (Time.timeScale / Time.unscaledDeltaTime);
            ++frames;

        
            if (this.timer >= 1.0f)
            {
                fps = (int)(accum / frames);

                if (fps < minFps)
                {
                    minFps = fps;
                }
                if (fps > maxFps)
                {
                    maxFps = fps;
                }
                count++;
                sum += fps;
                average = (int)(sum / (float)count);

                frames = 0;
                accum = 0;
                // Subtracting one second, rather than setting the timer to zero, carries the
                // overshoot past one second into the next window.
                this.timer -= 1.0f;
                this.guiText.text = "FPS Info\nCurrent FPS: " + fps + "\n Average FPS:" + average + "\n Min FPS:" + minFps + "\n Max FPS:" + maxFps;
            }
        }
    }

}
