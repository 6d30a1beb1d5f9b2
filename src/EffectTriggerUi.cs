using UnityEngine;

/// <summary>
/// Effect trigger on a UI element: the effect takes the element's layer, so the UI camera that
/// draws the element draws the effect too.
/// </summary>
public class EffectTriggerUi : EffectTrigger
{
    protected override void AfterPlayEffect(EffectPrefab effectInst)
    {
        SetLayer(effectInst.transform, gameObject.layer);
    }

    private static void SetLayer(Transform target, int layer)
    {
        target.gameObject.layer = layer;
        foreach (Transform child in target)
        {
            SetLayer(child, layer);
        }
    }
}
