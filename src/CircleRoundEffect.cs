using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CircleRoundEffect : MonoBehaviour
{
    [SerializeField]
    private int R = 3; //Defines Circle Radius
    public GameObject[] point = null;
    public int[] lengh = null;
    public FireAndIceController fireAndIceController;
    [SerializeField]
    private CurvedLineRenderer curvedLineRenderer;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
       
    }

    /// <summary>
    /// Places point[0] through point[Length-2] on a circle with radius 3 plus 50 times their
    /// spectrum value, then starts a shrink coroutine for each one. Spectrums needs at least
    /// point.Length-1 entries.
    /// </summary>
    public void Beat(float[] Spectrums)
    {
        // Shrinks still running from the last beat would overwrite the new radii.
        StopAllCoroutines();
        // The last point takes no angle slot because it is pinned to the first point to close the
        // loop, so point.Length must be at least 2.
        float deltaAngel = 6.2831855f / (point.Length - 1); //Dividing 360 degrees between the points and getting an angle between every member here.
        for (int i = 0; i < point.Length - 1; i++)
        {
            var h = Spectrums[i] * 50;//Get amplitude and add our static Radius value
            point[i].transform.position = new Vector2((3 + h) * Mathf.Cos(deltaAngel * i), (3 + h) * Mathf.Sin(deltaAngel * i));//Seting particle position using cosine and sine and deltaAngel
            StartCoroutine(DoDownScale(h, deltaAngel, i));           
        }
        // Copying the first point's position onto the last one closes the curve.
        point[point.Length - 1].transform.position = point[0].transform.position;
        
    }
    IEnumerator DoDownScale(float target, float angel, int j)
    {
        var rectTransform = GetComponent<RectTransform>();
        float h = 0;
        float time = 0.15f;
        float delta = 100f / 750f * target;
        h = target;
        time = 1.0f;

        // The amount taken off per 0.02 s step would bring h to 0 in one second. The loop stops
        // sooner, once h reaches a quarter of target. For example, target 4 gives delta 0.08, and
        // the loop exits after 38 steps when h is 0.96.
        delta = 2.0f / 100 / time * target;
        while (time > 0 && h > target / 4)
        {
            yield return new WaitForFixedUpdate();
           
                time -=  2.0f / 100;
            
            h -= delta;
            if (h < 0)
            {
                h = 0.0f;
            }
            point[j].transform.position = new Vector2((3 + h) * Mathf.Cos(angel * j), (3 + h) * Mathf.Sin(angel * j));//Seting particle position using cosine and sine and deltaAngel
            point[point.Length - 1].transform.position = point[0].transform.position;
        }

        
    }
}
