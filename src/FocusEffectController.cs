using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class FocusEffectController : MonoBehaviour
{
    /// <summary>
    /// Shader for the effect
    /// </summary>
    public Shader FocusEffectShader;

    /// <summary>
    /// Mask texture (on white - focused object, on black - not focused object)
    /// </summary>
    public Texture2D FocusEffectMask;

    /// <summary>
    /// Greyscale to vignetting
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float GreyScale;

    /// <summary>
    /// Vignetting color
    /// </summary>
    public Color VignettingColor = Color.white;

    /// <summary>
    /// Vignetting power
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float VignettingPower = 0.3f;

    /// <summary>
    /// Focus center on X axe
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float CenterX = 0.5f;

    /// <summary>
    /// Focus center on Y axe
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float CenterY = 0.5f;

    /// <summary>
    /// Mask shift
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float MaskShiftPower = 0.1f;

    /// <summary>
    /// Blur offset
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float BlurOffset = 0.1f;

    /// <summary>
    /// Blur iterations
    /// </summary>
    [Range(0, 10)]
    public int BlurIterations = 3;

    /// <summary>
    /// Work material
    /// </summary>
    private Material _material = null;

    /// <summary>
    /// Effect initialization
    /// </summary>
    void Start()
    {
        // Disabling here keeps the material getter from ever building a material from a missing or
        // unsupported shader.
        if (!SystemInfo.supportsImageEffects || !FocusEffectShader || !FocusEffectShader.isSupported)
            enabled = false;
    }

    /// <summary>
    /// Work material (generate if necessary)
    /// </summary>
    Material material
    {
        // Every access pushes all inspector values, so edits apply at once, also in edit mode.
        get
        {
            if (_material == null)
            {
                _material = new Material(FocusEffectShader);
                // HideAndDontSave materials are not cleaned up with the scene, so OnDisable
                // destroys it; the getter recreates it on next use.
                _material.hideFlags = HideFlags.HideAndDontSave;
            }

            _material.SetTexture("_MaskTex", FocusEffectMask);
            _material.SetColor("_VignettingColor", VignettingColor);
            _material.SetFloat("_VignettingPower", VignettingPower);
            _material.SetFloat("_CenterX", CenterX);
            _material.SetFloat("_CenterY", CenterY);
            _material.SetFloat("_MaskShiftPower", MaskShiftPower);
            _material.SetFloat("_BlurOffset", BlurOffset);
            _material.SetFloat("_GreyscaleEffect", GreyScale);

            return _material;
        }
    }

    /// <summary>
    /// Destroy material at script disabled
    /// </summary>
    void OnDisable()
    {
        // DestroyImmediate is required because Destroy is not allowed in edit mode.
        if (_material)
            DestroyImmediate(_material);
    }

    /// <summary>
    /// Apply effect
    /// </summary>
    /// <param name="source">Source image</param>
    /// <param name="destination">Destination image</param>
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Pass 0 always runs once, then pass 1 runs BlurIterations times; with zero iterations
        // pass 0 writes straight to the destination.
        if (BlurIterations == 0)
            Graphics.Blit(source, destination, material, 0);
        else
        {
            RenderTexture tempOutput = RenderTexture.GetTemporary(source.width, source.height);
            Graphics.Blit(source, tempOutput, material, 0);

            // Ping-pong through temporaries, releasing each after it is read. With BlurIterations
            // 3: pass 0 into A, pass 1 A to B, B to C, C to destination, leaving all three
            // temporaries released.
            for (int i = 0; i < BlurIterations; i++)
            {
                bool lastPass = i == BlurIterations - 1;

                if (lastPass)
                {
                    Graphics.Blit(tempOutput, destination, material, 1);
                    RenderTexture.ReleaseTemporary(tempOutput);
                }
                else
                {
                    RenderTexture tempBlur = RenderTexture.GetTemporary(source.width, source.height);
                    Graphics.Blit(tempOutput, tempBlur, material, 1);
                    RenderTexture.ReleaseTemporary(tempOutput);
                    tempOutput = tempBlur;
                }
            }
        }
    }
}
