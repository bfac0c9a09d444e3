/*
 * Puts the renderers on this object into the owning tile's sorting layer, at the tile's order plus
 * a local offset.
 */
using UnityEngine;

public class TileLayerRegister : MonoBehaviour
{
    public int Order;
    public bool isDoneGame;

    void Start()
    {
        // When isDoneGame is set, Start leaves sorting untouched; Setlayer can still be called
        // directly.
        if (isDoneGame) { 
            return;
        }
        // Objects with no TileController above them keep their own sorting.
        var parent = GetComponentInParent<TileController>();
        if (parent != null)
        {
            Setlayer(parent.Track.LayerName, parent.LayerOrder);
        }
    }

    /// <summary>
    /// Each renderer type found on this same GameObject (child objects are not affected) gets the
    /// same layer and order mainOrder + Order. For example, LayerOrder 10 and Order 2 give 12.
    /// </summary>
    public void Setlayer(string layerName, int mainOrder)
    {
        SpriteRenderer renderer = GetComponent<SpriteRenderer>();
        if (renderer != null)
        {
            renderer.sortingLayerName = layerName;
            renderer.sortingOrder = mainOrder + Order;
        }

        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        if (lineRenderer != null)
        {
            lineRenderer.sortingLayerName = layerName;
            lineRenderer.sortingOrder = mainOrder + Order;
        }
        MeshRenderer mesRenderer = GetComponent<MeshRenderer>();
        if (mesRenderer != null)
        {
            mesRenderer.sortingLayerName = layerName;
            mesRenderer.sortingOrder = mainOrder + Order;
        }

        Canvas canvas = GetComponent<Canvas>();
        if (canvas != null)
        {
            canvas.sortingLayerName = layerName;
            canvas.sortingOrder = mainOrder + Order;
        }
        ParticleSystem particles = GetComponent<ParticleSystem>();
        if (particles != null)
        {
            // Unity adds a ParticleSystemRenderer together with every ParticleSystem, so this is
            // not null-checked.
            var particleRenderer = particles.GetComponent<ParticleSystemRenderer>();
            particleRenderer.sortingLayerName = layerName;
            particleRenderer.sortingOrder = mainOrder + Order;
        }
        TrailRenderer trailRenderer = GetComponent<TrailRenderer>();
        if(trailRenderer != null)
        {
            trailRenderer.sortingLayerName = layerName;
            trailRenderer.sortingOrder = mainOrder + Order;
        }
    }

    public static void RegisterOrder(Transform transform, int order)
    {
        // An existing register keeps its current Order; the new value is ignored.
        if(transform.GetComponent<TileLayerRegister>() == null)
        {
            // Order is assigned straight after AddComponent, before the new component's Start
            // runs, so Start already sees it.
            transform.gameObject.AddComponent<TileLayerRegister>().Order = order;
        }
    }
}
