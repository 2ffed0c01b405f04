/*
 * Shows a portal's warp particles while the player is inside its trigger and hides them when the
 * player leaves. Start portals use the warp-in pair and end portals the warp-out pair. Deserialize
 * sets the portal's position and type from level data.
 */
using System.Collections.Generic;
using UnityEngine;

public enum PortalType
{
    /// <summary>
    /// These numbers matter because Deserialize casts a serialized integer straight to this enum.
    /// </summary>
    StartLevel = 0,
    EndLevel = 1
}

public class PortalController : MonoBehaviour, IDeserializable
{
    public PortalType type = PortalType.StartLevel;

    public ParticleSystem warpInGlow;
    public ParticleSystem warpInParticles;

    public ParticleSystem warpOutGlow;
    public ParticleSystem warpOutParticles;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            ShowWarpParticles(true);
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            ShowWarpParticles(false);
        }
    }

    void ShowWarpParticles(bool show)
    {
        if (show)
        {
            if (type == PortalType.StartLevel)
            {
                warpInParticles.gameObject.SetActive(true);
                warpInGlow.gameObject.SetActive(true);
                // Simulate pre-advances each effect, 10 s for the glow and 4 s for the particles,
                // so it appears already running when Play continues it.
                warpInGlow.Simulate(10f);
                warpInParticles.Simulate(4f);
                warpInGlow.Play();
                warpInParticles.Play();
            }
            else if (type == PortalType.EndLevel)
            {
                warpOutGlow.gameObject.SetActive(true);
                warpOutParticles.gameObject.SetActive(true);
                warpOutGlow.Simulate(10f);
                warpOutParticles.Simulate(4f);
                warpOutGlow.Play();
                warpOutParticles.Play();
            }
        }
        else
        {
            // Hiding treats every type other than StartLevel as an end portal.
            if (type == PortalType.StartLevel)
            {
                warpInGlow.gameObject.SetActive(false);
                warpInParticles.gameObject.SetActive(false);
            }
            else
            {
                warpOutGlow.gameObject.SetActive(false);
                warpOutParticles.gameObject.SetActive(false);
            }
        }
    }

    public void Deserialize(List<object> serializedData)
    {
        // Element 2 holds a list whose items 1 and 2 are integer coordinates, divided by 50 for
        // world units: (100, 250) becomes (2, 5).
        List<object> serializedPosition = serializedData[2] as List<object>;
        int x = System.Convert.ToInt32(serializedPosition[1]);
        int y = System.Convert.ToInt32(serializedPosition[2]);
        transform.position = new Vector3(x / 50f, y / 50f, 0f);

        List<object> serializedType = serializedData[3] as List<object>;
        // Item 1 of element 3 selects the type: 0 gives StartLevel, 1 gives EndLevel.
        type = (PortalType)System.Convert.ToInt32(serializedType[1]);
    }
}
