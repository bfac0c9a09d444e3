/*
 * Shows an integer as the text of a TextMesh.
 */
using UnityEngine;

public class TileNumberController : MonoBehaviour
{
    public TextMesh text;
    void Start()
    {
         
    }

    public void SetNumber(int Number)
    {
        text.text = Number.ToString();
    }
}
