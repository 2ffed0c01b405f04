/*
 * Shows either three values read from GameState each frame, when the ad labels are assigned, or an
 * averaged frame rate. The frame rate is the mean of per-frame rates over updateInterval seconds,
 * written to this object's Text with no decimals.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SA1
{
    public class DisplayFPS : MonoBehaviour
    {

        public Text rewarded_ads_interval;
        public Text show_banners;
        public Text interstitial_interval;

        public float updateInterval = 0.5F;

        private float accum = 0; // FPS accumulated over the interval
        private float frames = 0; // Frames drawn over the interval
        private float timeleft; // Left time for current interval
        private float FPS;

        private Text fpsLabel;

        public void Start()
        {
            gameObject.SetActive(false);

            fpsLabel = GetComponent<Text>();
        }

        void Update()
        {
            // Label mode wins: once rewarded_ads_interval is set no frame rate is computed, and
            // the other two labels are used unchecked.
            if (rewarded_ads_interval != null)
            {
                rewarded_ads_interval.text = GameState.instance.REWARDED_AD_INTERVAL.ToString();
                show_banners.text = GameState.instance.SHOW_BANNER_ADS.ToString();
                interstitial_interval.text = GameState.instance.INTERSTITIAL_INTERVAL.ToString();
                return;
            }

            timeleft -= Time.deltaTime;

            // Each frame adds its rate scaled by timeScale: sixty frames of 1/60 s at scale 1 sum
            // to 3600, giving 60.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;

            // Interval ended - update GUI text and start new interval
            if (timeleft <= 0.0)
            {
                FPS = accum / frames;
                timeleft = updateInterval;
                accum = 0.0F;
                frames = 0;
        
                fpsLabel.text = FPS.ToString("0.");
            }
        }
    }
}
