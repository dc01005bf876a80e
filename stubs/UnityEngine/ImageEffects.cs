// Stand-in for Unity's standard-asset image effects (ImageEffectBase, ImageEffects): the effect keeps
// a material; nothing is rendered, so a blit does nothing.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour {
    Material _material;
    protected Material material {
        get {
            if (_material == null) _material = new Material();
            return _material;
        }
    }
}

public static class ImageEffects {
    public static void BlitWithMaterial(Material material, RenderTexture source, RenderTexture destination) { }
}
