/*
 * Counts frames and writes the frame rate to a UI text. Each time at least half a second of real
 * time has passed, it writes frames divided by elapsed seconds and restarts the count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Burger.Utils
{
    /// <summary>
    /// FPS数を出力するよう
    /// </summary>
    public class fpsActiove : MonoBehaviour
    {
        public Text text;

        int frameCount;
        float prevTime;

        void Start()
        {
            frameCount = 0;
            prevTime = 0.0f;
        }

        // Update is called once per frame
        void Update()
        {
            ++frameCount;
            float time = Time.realtimeSinceStartup - prevTime;

            if (time >= 0.5f)
            {
                // For example, 30 frames over 0.5 seconds gives 60.
                float fps = frameCount / time;

                text.text = fps.ToString();

                frameCount = 0;
                prevTime = Time.realtimeSinceStartup;
            }
        }
    }
}
