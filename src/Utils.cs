using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Whether the layer is one of the mask's layers.
    /// </summary>
    public static bool Check(LayerMask mask, int layer)
    {
        return (mask.value & (1 << layer)) != 0;
    }
}
