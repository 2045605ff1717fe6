/*
 * Bakes a car skin: SetSkin writes colour and textures to the square's material, and Refresh
 * briefly activates this object to render renderCamera once into a lazily made 512x512 RGB565
 * texture that GetTexture returns and OnDestroy releases.
 */
using UnityEngine;

public class TextureUpdater : MonoBehaviour {

    public Camera renderCamera;
    public Renderer square;
    RenderTexture genText;

    public Texture GetTexture() {

        if (genText == null) {
            // Created lazily, on the first GetTexture or Refresh.
            genText = new RenderTexture(512, 512, 0, RenderTextureFormat.RGB565);
        }
        return genText;
    }

    /// <summary>
    /// Sets the skin.
    /// </summary>
    public void SetSkin(Color _color, Texture _diffuseTexture, Texture _decalTexture, Color _decalColor) {

        square.material.SetColor("_Color", _color);

        square.material.SetTexture("_MainTex", _diffuseTexture);
        square.material.SetTexture("_Decal", _decalTexture);

        square.material.SetColor("_DecalColor", _decalColor);

        Refresh();

    }

    public void Refresh() {

        // The object stays inactive between calls, so the texture changes only when Refresh runs.
        gameObject.SetActive(true);

        renderCamera.targetTexture = (RenderTexture)GetTexture();

        RenderTexture.active = genText;

        renderCamera.Render();

        gameObject.SetActive(false);

    }

    public void OnDestroy() {

        if (genText == null) {
            return;
        }
        
        genText.DiscardContents();
        genText.Release();
        Destroy(genText);

    }
}
