/*
 * Draws a mirrored spectrum. Init places one line per band at x = 0, s, 2s and so on, with s being
 * SpectrumSpace. It then places a second set, one line shorter, at -s, -2s and so on, so band 0
 * appears once in the middle. Update scales, clamps and curves each fading value, then gives band
 * i to both its right-hand line and its mirror. Init must run before Update.
 */
using System;
using System.Linq;
using UnityEngine;

public class SelectSongSymmetrySpectrumController : MonoBehaviour
{
    public float SpectrumSize;
    public float SpectrumSpace;
    public AnimationCurve ValueCurve;
    public SelectSongSpectrumLineController LinePrefab;

    public SpectrumValueProcessOrigin SpectrumValue;

    [NonSerialized]
    public SelectSongSpectrumLineController[] Lines;
    [NonSerialized]
    public SelectSongSpectrumLineController[] NegativeLines;

    public float SpectrumScale = 10;

    public float[] FadingSpectrum;

    private void Awake()
    {
        LinePrefab.gameObject.SetActive(false);
    }

    public void Init()
    {
        Lines = new SelectSongSpectrumLineController[SpectrumValue.nBand];
        for (int i = 0; i < Lines.Length; i++)
        {
            Lines[i] = Instantiate(LinePrefab, transform, false);
            Lines[i].gameObject.SetActive(true);
            Lines[i].rectTransform.anchoredPosition = new Vector2(i * SpectrumSpace, 0);
        }

        // Band 0 has no mirror. For example, 5 bands give 9 lines, spanning -4s to 4s.
        NegativeLines = new SelectSongSpectrumLineController[Lines.Length - 1];
        for (int i = 0; i < NegativeLines.Length; i++)
        {
            NegativeLines[i] = Instantiate(LinePrefab, transform, false);
            NegativeLines[i].gameObject.SetActive(true);
            NegativeLines[i].rectTransform.anchoredPosition = new Vector2(-(i + 1) * SpectrumSpace, 0);
        }
    }

    void Update()
    {

        // Values are pushed only when the fading array length matches the band count; on a
        // mismatch the lines keep their last values.
        if (SpectrumValue.FadingSpectrum.Length == SpectrumValue.nBand)
        {
            float[] FSpectrum = SpectrumValue.FadingSpectrum;
            FSpectrum = FSpectrum.Select((_spectrum) => ValueCurve.Evaluate(Mathf.Clamp(_spectrum * SpectrumScale, 0, 1))).ToArray();
            for (int i = 0; i < Lines.Length; i++)
            {
                Lines[i].SetValue(FSpectrum[i] * SpectrumSize);
                if (i != 0)
                {
                    NegativeLines[i - 1].SetValue(FSpectrum[i] * SpectrumSize);
                }
            }
        }
        // The right-hand line positions are rewritten every frame, so a change to SpectrumSpace
        // moves them at once; the mirrored lines keep their positions from Init.
        for (int i = 0; i < Lines.Length; i++)
        {
            Lines[i].rectTransform.anchoredPosition = new Vector2(i * SpectrumSpace, 0);
        }
    }
}
