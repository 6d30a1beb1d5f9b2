using System;
using UnityEngine;

/// <summary>
/// One entry of the SoundClipCatalogData: the clip played for a sound type.
/// </summary>
[Serializable]
public class SoundClipItem
{
    public SoundClipType soundClipType;
    public AudioClip clip;
}
