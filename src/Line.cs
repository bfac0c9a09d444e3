/*
 * Sets up a line marker: Init stores its index, tints every child mesh and sprite renderer
 * (inactive ones too) with one colour and opacity, then stretches the Image horizontally; setText
 * shows a label.
 */
using UnityEngine;

public class Line : MonoBehaviour
{
    public SpriteRenderer Image;
    public TextMesh text;

    public int index
    {
        get; private set;
    }

    public void Init(Color color, float opacity, float sizeX, int index)
    {
        this.index = index;
        var tintColor = new Color(color.r, color.g, color.b, opacity);
        foreach (MeshRenderer r in GetComponentsInChildren<MeshRenderer>(true))
        {
            // Going through material gives each renderer its own material copy, so the tint stays
            // on this line.
            r.material.SetColor("_TintColor", tintColor);
        }
        foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>(true))
        {
            s.color = tintColor;
        }

        // Multiplies the current x scale, so calling Init again compounds it: sizeX 2 twice gives
        // 4x.
        Image.transform.localScale = new Vector3(Image.transform.localScale.x * sizeX, Image.transform.localScale.y, Image.transform.localScale.z);
    }

    public void setText(string text)
    {
        this.text.text = text;
        this.text.gameObject.SetActive(true);
    }
}
