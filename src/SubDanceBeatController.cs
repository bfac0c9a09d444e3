/*
 * Marks one tap beat on the dance lane; it is tinted with its beat colour, placed along x from a
 * scalar position, and on footprint it turns white and fires a spark in that colour.
 */
using UnityEngine;

public class SubDanceBeatController : SubDanceChild
{
    public SpriteRenderer[] ColorImages;
    public Transform SparkParticle;

    Color color;
    void Start()
    {
         
    }

    public void Init(Color color)
    {
        this.color = color;
        foreach(SpriteRenderer image in ColorImages)
        {
            image.color = color;
        }
    }

    public void SetPosition(float Position,bool Forward)
    {
        Vector2 Range = new Vector2(0, main.Distance);
        // Forward places the beat at negative x, so a positive StartSpeed makes beats lie to the
        // left and move toward 0.
        transform.localPosition = new Vector3((Forward ? -1:1) * Position, 0, 0);
    }

    public bool isShow(float Position)
    {
        // True for any position below Distance, including positions that have already passed zero
        // and gone negative.
        return Position < main.Distance;
    }

    public void FootPrinted()
    {
        foreach (SpriteRenderer image in ColorImages)
        {
            image.color = FuncStr.parseColor("ffffff");
        }
        // The images are recoloured before Spark, so only the particles keep the original colour.
        Spark();
    }
    void Spark()
    {
        SparkParticle.gameObject.SetActive(true);
        // The spark is reparented to the dance controller, so it stays where it was fired while
        // the beat keeps moving.
        SparkParticle.transform.SetParent(main.transform);
        foreach(ParticleSystem particle in SparkParticle.gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            // This local `main` is the particle's MainModule and hides the inherited controller
            // property inside the loop.
            var main = particle.main;
            var gradient = main.startColor;
            gradient.colorMax = color;
            main.startColor = gradient;
            particle.Play();
        }

            
    }
}
