/*
 * Draws a bar spectrum centred on its parent. Init clones one hidden line prefab per band of
 * SpectrumValue. Update scales each fading value, clamps it to 0..1, maps it through ValueCurve
 * and sets each bar's height. Lines stays null until Init runs, so Update relies on Init being
 * called first.
 */
using System;
using System.Linq;
using UnityEngine;

public class SelectSongSpectrumController : MonoBehaviour
{
    public float SpectrumSize;
    public float SpectrumSpace;
    public AnimationCurve ValueCurve;
    public SelectSongSpectrumLineController LinePrefab;

    public SpectrumValueProcessOrigin SpectrumValue;

    [NonSerialized]
    public SelectSongSpectrumLineController[] Lines;

    public float SpectrumScale = 10;

    public float[] FadingSpectrum;

    private void Awake()
    {
        // Only the clones are re-activated, so the template itself never shows.
        LinePrefab.gameObject.SetActive(false);
    }

    public void Init()
    {
        Lines = new SelectSongSpectrumLineController[SpectrumValue.nBand];
        for (int i = 0; i < Lines.Length; i++)
        {
            Lines[i] = Instantiate(LinePrefab, transform, false);
            Lines[i].gameObject.SetActive(true);
            // Bars are centred on zero. For example, with 4 bands and a space of 10, x = -20 +
            // i*10 + 5, which gives -15, -5, 5 and 15.
            Lines[i].rectTransform.anchoredPosition = new Vector2(-(Lines.Length * SpectrumSpace) / 2 + i * SpectrumSpace + SpectrumSpace / 2, 0);
        }
    }

    void Update()
    {
        float[] FSpectrum = SpectrumValue.FadingSpectrum;
        FSpectrum = FSpectrum.Select((_spectrum) => ValueCurve.Evaluate(Mathf.Clamp(_spectrum * SpectrumScale, 0, 1))).ToArray();
        for (int i = 0; i < Lines.Length; i++)
        {
            Lines[i].SetValue(FSpectrum[i] * SpectrumSize);
        }
    }
}
