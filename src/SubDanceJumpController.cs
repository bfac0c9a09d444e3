/*
 * Draws a held (jump) note. Two line segments split its Length into the part still to go and the
 * part already covered, and a tween of 0 to 1 over the beat's duration moves that split. On
 * footprint it turns white and sparks in its colour, like the tap beat.
 */
using UnityEngine;

public class SubDanceJumpController : SubDanceChild
{
    public Transform Line;
    public Transform FootprintedLine;
    public Transform Ball;
    public SpriteRenderer[] ColorImages;
    public Transform SparkParticle;

    /// <summary>
    /// NaN compares unequal to every value, so the first SetPosition always resets the lines and
    /// the ball.
    /// </summary>
    float Length=float.NaN;
    readonly object ViewRange;

    Color color;
    float Position;
    int Direction;
    void Start()
    {
         
    }

    public void Init(Color color)
    {
        this.color = color;
        foreach (SpriteRenderer image in ColorImages)
        {
            image.color = color;
        }
    }

    public void SetPosition(float _Position,float _Length, bool Forward)
    {
        var LastLength = Length;
        Position = _Position;
        Length = _Length;
        Direction = Forward ? -1 : 1;
        // SetPosition runs every frame, so the lines are reset only when the length changes;
        // otherwise a running pre-footprint tween would be undone each frame.
        if (LastLength != _Length)
        {
            PreFootprinted(0);
            Ball.localPosition = new Vector3(0, 0, 0);
        }
        transform.localPosition= new Vector3(Direction * Position, 0, 0);
    }

    public bool isShow(float Position)
    {
        return Position < main.Distance;
    }

    public void PreFootprinted(float percentage)
    {
        
        // With Length 200, percentage 0.25 and Direction -1, the uncovered line is scaled 1.5 and
        // centred at x=75, spanning 0–150. The covered line is scaled 0.5 and centred at 175,
        // spanning 150–200.
        var footprinted = percentage * Length;
        var preFootprint = (1-percentage) * Length;
        Line.localScale = new Vector3(preFootprint / 100, 1, 1);
        Line.localPosition = new Vector3(-Direction * preFootprint / 2, 0);
        FootprintedLine.localScale = new Vector3(footprinted / 100, 1, 1);
        FootprintedLine.localPosition = new Vector3(-Direction * preFootprint - Direction * footprinted / 2, 0);
    }

    public void FootPrinted()
    {
        foreach (SpriteRenderer image in ColorImages)
        {
            image.color = FuncStr.parseColor("ffffff");
        }
        Spark();
    }
    public void AnimatePreFootprint(float duration)
    {
        // Passes this object, a setter for the split, the range 0 to 1 and the duration to
        // TweenAction.addTweenAction.
        TweenAction.addTweenAction(gameObject, (value) => PreFootprinted(value), new Vector2(0, 1), duration);
    }
    void Spark()
    {
        SparkParticle.gameObject.SetActive(true);
        // As with the tap beat, the spark is moved under the dance controller so it is not carried
        // along with the note.
        SparkParticle.transform.SetParent(main.transform);
        foreach (ParticleSystem particle in SparkParticle.gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            var main = particle.main;
            var gradient = main.startColor;
            gradient.colorMax = color;
            main.startColor = gradient;
            particle.Play();
        }


    }
}
