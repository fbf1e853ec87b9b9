/*
 * Launches firework trails on a timer set by how often the player blinks, and bursts the oldest
 * queued trail when a blink arrives. Update adds elapsed time to the current slot of a five-slot
 * ring of blink periods. While a headset is connected, SetAverageBlinkPeriod averages that ring
 * every half second to set the launch interval. Each launch's upward speed scales with the headset
 * attention value. Game start, pause, finish and quit messages control launching and forward
 * achievement start or stop requests.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireworksController : MonoBehaviour
{
    public enum GameTypes { None, FreePlay, ThirtySeconds, TenExplosions};
    public struct FireworksData
    {
        public GameObject trail;
        public float zone;
        public float intensity;
    }

    private const int BLINKSTRENGTH_THRESHOLD = 1;

    public GameObject trailPrefab;
    public GameObject fireworksPrefab;
    public GameObject[] trailSpawnPoints;

    private List<FireworksData> explodableTrails;
    private int spawnPointIndex;
    private bool isGameStarted;
    private bool isHeadsetConnected;
    private bool isGamePaused;
    private float elapsedTime;
    private DataController dataController;
    private ColorProcessor colorProcessor;
    private GameTypes gameType;

    private float lowThreshold = 20;
    private float highThreshold = 255;

    private float maxPeriod = 2f;

    private float[] blinkPeriod;
    private int blinkPeriodIndex;
    private float averageBlinkPeriod = 10;

    void Awake()
    {
       explodableTrails = new List<FireworksData>();
       // Slot 0 is the period now being timed and the others start at maxPeriod, so the first
       // average is (0+2+2+2+2)/5 - 0.1 = 1.5 seconds.
       blinkPeriod = new float[] { 0, 2, 2, 2, 2 };
         
    }

    void Start()
    {
         dataController = GameObject.Find("ThinkGear").GetComponent<DataController>();
        colorProcessor = GetComponent<ColorProcessor>();
    }

    void Update()
    {
        elapsedTime += Time.deltaTime;
        // The current slot keeps growing until a blink or this overflow check closes it, so a long
        // gap without blinks fills slots with values just over 2.
        blinkPeriod[blinkPeriodIndex] += Time.deltaTime;
        if (blinkPeriod[blinkPeriodIndex] > maxPeriod)
        {
            blinkPeriodIndex = (blinkPeriodIndex+1) % blinkPeriod.Length;
            blinkPeriod[blinkPeriodIndex] = 0;
        }

        // Keeps the launch interval between 0.2 and 2 seconds, so five blinks 0.3 s apart (average
        // 0.2) still launch at most five trails a second.
        float realAverage = Mathf.Clamp(averageBlinkPeriod, .2f, maxPeriod);
        if (elapsedTime > realAverage)
        {
            // Subtracting instead of zeroing carries leftover time into the next interval, so the
            // launch rhythm does not drift with frame length.
            elapsedTime -= realAverage;

            

            if (isHeadsetConnected && isGameStarted && !isGamePaused)
            {
                OnRequestInstantiateTrail(dataController.headsetData.attention);
            }
        }

        // Drops trails that have passed their peak and fallen below height 2, so a blink never
        // bursts a trail that is nearly gone.
        explodableTrails.RemoveAll(IsNotExplodable);
    }

    void OnRequestInstantiateTrail(float zoneValue)
    {

        // Horizontal speed is random in [-1, 1); an attention of 50 gives vertical speed 9 + 0.5 *
        // 9 = 13.5.
        Vector3 velocity = new Vector3((Random.value * 2) - 1, 9+(zoneValue / 100) * 9, 0);
        // Cycles through the spawn points in order, one per launch.
        spawnPointIndex = (spawnPointIndex + 1) % trailSpawnPoints.Length;
        GameObject emitter = trailSpawnPoints[spawnPointIndex];
        GameObject trail = (GameObject)Instantiate(trailPrefab, emitter.transform.position, emitter.transform.rotation);
        trail.rigidbody.velocity = velocity;
        FireworksData data = new FireworksData();
        data.trail = trail;
        data.zone = zoneValue / 100;
        data.intensity = 0;
        explodableTrails.Add(data);
      
   
    }

    void OnRequestExplode(float intensity)
    {
        if (explodableTrails.Count > 0)
        {
            // Takes the oldest trail first, because launches are appended at the end of the list.
            FireworksData data = explodableTrails[0];
            explodableTrails.Remove(data);
            data.intensity = intensity;
            GameObject trail = data.trail;
            GameObject spark = (GameObject)Instantiate(fireworksPrefab, trail.transform.position, trail.transform.rotation);
         
            GameHelper.SendMessageToAll("OnExplode", data, SendMessageOptions.DontRequireReceiver);

            // Sets the burst's first two color keys to the current dominant color.
            ParticleAnimator anim = (ParticleAnimator)spark.GetComponent(typeof(ParticleAnimator));
            Color[] colors = anim.colorAnimation;
            colors[0] = colorProcessor.DominantColor;
            colors[1] = colorProcessor.DominantColor;
            spark.particleEmitter.worldVelocity = trail.rigidbody.velocity * 0.4f;
            anim.colorAnimation = colors;
            // Sampling the tangent clip at time equal to the intensity sets the burst's shape
            // once; disabling it afterwards stops the clip from playing on.
            spark.animation["tangent"].time = intensity;
            spark.animation["tangent"].enabled = true;
            spark.animation.Sample();
            spark.animation["tangent"].enabled = false;

            // Stops the trail emitting new particles so it fades out behind the burst.
            trail.particleEmitter.emit = false;

        }
    }

    void  OnHeadsetConnected(string portName)
    {
        isHeadsetConnected = true;
        // Starts refreshing the average now and then every half second, until the headset
        // disconnects.
        InvokeRepeating("SetAverageBlinkPeriod", 0.0f, .5f);
    }

    void OnHeadsetDisconnected()
    {
        isHeadsetConnected = false;
        CancelInvoke("SetAverageBlinkPeriod");
    }

    void OnGameStart(GameTypes newGameType)
    {
        gameType = newGameType;
        isGameStarted = true;
        isGamePaused = false;
        GameHelper.SendMessageToAll("OnAchievementStartRequested",null, SendMessageOptions.DontRequireReceiver);
    }

    void OnGameTogglePause()
    {
      
        if (isGameStarted)
        {
            isGamePaused = !isGamePaused; //flip the pause
            string achievement = isGamePaused ? "OnAchievementStopRequested" : "OnAchievementStartRequested";
            GameHelper.SendMessageToAll(achievement, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnGameFinished()
    {
        isGameStarted = false;
        GameHelper.SendMessageToAll("OnAchievementStopRequested",null, SendMessageOptions.DontRequireReceiver);
    }

    void OnRequestGameQuit()
    {
        isGameStarted = false;
        gameType = GameTypes.None;
        GameHelper.SendMessageToAll("OnAchievementStopRequested",null, SendMessageOptions.DontRequireReceiver);
    }

    void SetAverageBlinkPeriod()
    {
        averageBlinkPeriod = 0;
        for(int i=0; i < blinkPeriod.Length;i++)
        {
            averageBlinkPeriod += blinkPeriod[i];
        }
        // 0.1 s is taken off the average, so trails launch slightly faster than the blink rhythm.
        averageBlinkPeriod = (averageBlinkPeriod / blinkPeriod.Length) - .1f;
        
    }

    void OnBlinked(int blinkStrength)
    {
        if (isGameStarted && blinkStrength > BLINKSTRENGTH_THRESHOLD)
        {

            // Strength 100 gives (100-20)/235 ≈ 0.34; strengths up to about 67 fall to the 0.2
            // floor.
            float intensity = Mathf.Clamp((blinkStrength - lowThreshold) / (highThreshold - lowThreshold), 0.2f, 1);
            OnRequestExplode(intensity);
        }
        // Every blink, even one too weak to burst a trail, closes the current period and starts a
        // fresh slot, and these slots feed the average.
        blinkPeriodIndex = (blinkPeriodIndex + 1) % blinkPeriod.Length;
        blinkPeriod[blinkPeriodIndex] = 0;
    }

    private static bool IsNotExplodable(FireworksData data)
    {
        GameObject trail = data.trail;
        Vector3 velocity = trail.rigidbody.velocity;
        return (velocity.y < 0 && trail.transform.position.y < 2);
    }
}
