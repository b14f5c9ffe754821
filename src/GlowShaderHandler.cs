/*
 * Tints the shared material's _TintColor by how directly the camera faces the object's underside.
 * With full alignment the dot product is 1, giving 1.5 × 0.75 = 1.125. A dot product of 0.25 or
 * less gives no glow.
 */
using UnityEngine;

public class GlowShaderHandler : MonoBehaviour
{
    public Transform cameraTransform;
    public Color glowColor = Color.grey;

    private float dot = 0.5f;

    void Start()
    {
        if (!cameraTransform)
        {
            cameraTransform = Camera.main.transform;
        }
    }

    void Update()
    {
        dot = 1.5f * Mathf.Clamp01(Vector3.Dot(cameraTransform.forward, -transform.up) - 0.25f);
    }

    void OnWillRenderObject()
    {
        // sharedMaterial is shared, so every renderer using this material gets the same tint.
        renderer.sharedMaterial.SetColor("_TintColor", glowColor * dot);
    }
}
