/*
 * Tints a set of sprite and mesh renderers toward downColor while pressed, and fades them back on
 * release, taking 0.1 seconds of unscaled time each way. Init snapshots the starting colors that
 * both fades and ResetColor return to, so it must run before any fade. InitColors replaces both
 * the live colors and that snapshot. Only one fade runs at a time: each button event stops the
 * current coroutine before starting the next, and disabling the object stops it and restores the
 * start colors at once.
 */
using UnityEngine;
using System.Collections;

public class ButtonController : MonoBehaviour
{
    [SerializeField] private SpriteRenderer[] spriteRenderers;
    [SerializeField] private MeshRenderer[] meshRenderers;
    [SerializeField] private Color downColor = Color.gray;
    private Color[] startSpriteColors;
    private Color[] startMeshColors;
    private bool _pressedDown;

    private Coroutine currentCoroutine = null;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        // Empty inspector arrays are filled from all children, inactive ones included; arrays
        // assigned in the inspector are kept as they are.
        if (spriteRenderers.Length < 1)
        {
            spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
        }

        if (meshRenderers.Length < 1)
        {
            meshRenderers = GetComponentsInChildren<MeshRenderer>(true);
        }

        startSpriteColors = new Color[spriteRenderers.Length];
        startMeshColors = new Color[meshRenderers.Length];

        for (int i = 0; i < spriteRenderers.Length; ++i)
        {
            startSpriteColors[i] = spriteRenderers[i].color;
        }

        for (int i = 0; i < meshRenderers.Length; ++i)
        {
            // Reading material gives each mesh renderer its own material instance, so tinting this
            // button does not change others that share the asset.
            startMeshColors[i] = meshRenderers[i].material.color;
        }

        _pressedDown = false;
    }

    /// <summary>
    /// Unlike Init, sets the given color as both the current and the remembered start color, so
    /// later fades return to it. It relies on Init having sized the start arrays.
    /// </summary>
    public void InitColors(Color color)
    {
        if (spriteRenderers == null)
        {
            return;
        }
        for (int i = 0; i < spriteRenderers.Length; ++i)
        {
            spriteRenderers[i].color = color;
            startSpriteColors[i] = color;
        }

        for (int i = 0; i < meshRenderers.Length; ++i)
        {
            meshRenderers[i].material.color = color;
            startMeshColors[i] = color;
        }
    }

    private void OnDisable()
    {
        // Acts only if a fade has been started; the renderers then jump straight back to their
        // start colors.
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);

            ResetColor();
        }
    }

    private void OnButtonDown()
    {
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }

        currentCoroutine = StartCoroutine(ChangeColorCoroutine(0.1f));
    }

    private void OnButtonUp()
    {
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }

        currentCoroutine = StartCoroutine(ResetColorCoroutine(0.1f));
    }

    IEnumerator ChangeColorCoroutine(float time)
    {
        float percent = 0;
        float elapsed = 0;

        // percent is recomputed as elapsed/time after each frame, and the loop stops once it
        // passes 1. With time 0.1 and 0.03 s frames, it applies 0, 0.3, 0.6 and 0.9, then exits at
        // 1.2 with no further step.
        while (percent <= 1.0f)
        {

            for (int i = 0; i < spriteRenderers.Length; ++i)
            {
                spriteRenderers[i].color = Color.Lerp(startSpriteColors[i], downColor, percent);
            }

            for (int i = 0; i < meshRenderers.Length; ++i)
            {
                meshRenderers[i].material.color = Color.Lerp(startMeshColors[i], downColor, percent);
            }

            yield return null;

            elapsed += Time.unscaledDeltaTime;
            percent = elapsed / time;
        }
    }

    private void ResetColor()
    {
        for (int i = 0; i < spriteRenderers.Length; ++i)
        {
            spriteRenderers[i].color = startSpriteColors[i];
        }

        for (int i = 0; i < meshRenderers.Length; ++i)
        {
            meshRenderers[i].material.color = startMeshColors[i];
        }
    }

    IEnumerator ResetColorCoroutine(float time)
    {
        float percent = 0;
        float elapsed = 0;
        while (percent <= 1.0f)
        {
            for (int i = 0; i < spriteRenderers.Length; ++i)
            {
                spriteRenderers[i].color = Color.Lerp(downColor, startSpriteColors[i], percent);
            }

            for (int i = 0; i < meshRenderers.Length; ++i)
            {
                meshRenderers[i].material.color = Color.Lerp(downColor, startMeshColors[i], percent);
            }

            yield return null;

            elapsed += Time.unscaledDeltaTime;
            percent = elapsed / time;
        }

        // Snaps to the exact start colors after the loop, since the last lerp step may fall short
        // of 1.
        for (int i = 0; i < spriteRenderers.Length; ++i)
        {
            spriteRenderers[i].color = startSpriteColors[i];
        }

        for (int i = 0; i < meshRenderers.Length; ++i)
        {
            meshRenderers[i].material.color = startMeshColors[i];
        }

        _pressedDown = false;
    }
}
