/*
 * Asset that holds effect prefabs. It instantiates and destroys the explosion prefabs at startup,
 * and plays a random or chosen explosion with one of two sounds, or a flash.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Effects", menuName = "Calnerex/Effect Manager", order = 100)]
public class EffectManager : ScriptableObject
{
    public EffectPrefab explosionMain;
    public EffectPrefab[] explosions;
    public EffectPrefab flash;

    public void Init()
    {
        foreach (EffectPrefab eff in explosions)
        {
            PreinitPrefab(eff);
        }

        PreinitPrefab(explosionMain);
    }

    private static void PreinitPrefab(EffectPrefab prefab)
    {
        if (prefab != null)
        {
            var goEffect = Instantiate(prefab.gameObject, new Vector3(0, 0, -1.5f), Quaternion.identity);
            Destroy(goEffect);
        }
    }

    public void PlayCellExplosion(Vector3 position)
    {
        var explosionEffectIndex = Random.Range(0, explosions.Length);
        PlayCellExplosion(explosionEffectIndex, position);
    }

    public void PlayCellExplosion(int explosionEffectIndex, Vector3 position)
    {
        // The index wraps, so 7 with 5 explosions gives 2; an empty array makes the modulo divide
        // by zero.
        var eIndex = explosionEffectIndex % explosions.Length;
        var effect = explosions[eIndex];
        effect.PlayEffectAtPoint(new Vector3(position.x, position.y, -1.5f));
        // The float overload of Random.Range returns a value from 0 to 1, so each sound is picked
        // about half the time.
        AudioManager.PlaySound(Random.Range(0, 1f) > 0.5 ? SoundClipType.GameOverExplode1 : SoundClipType.GameOverExplode2);
    }

    public void PlayFlash(Vector3 position)
    {
        flash.PlayEffectAtPoint(position);
    }
}
