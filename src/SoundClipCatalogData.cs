/*
 * Editor-created asset that holds the list of sound clip entries.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SoundClips", menuName = "Calnerex/Sound Clip Catalog Data", order = 100)]
public class SoundClipCatalogData : ScriptableObject {

    public SoundClipItem[] clips;

}
