/*
 * Sways a level-end cell's AnimationRoot child around z with Perlin noise every frame, offset by a
 * skew angle that InitVisual sets.
 */
using UnityEngine;

public class CellLevelEndFace : CellPrefabBase, ICellLevelEndSkin {

	public const float cPerlinRotationCoefY = 40;
	public const float cPerlinTimeCoef = 0.1f;

	Transform _animationRoot;
	float _skewRotation;

	public CellLevelEndFace() : base() {
	}

	protected void Awake() {
		// Awake runs before Start and Update, so InitVisual can be called as soon as the object
		// exists.
		_animationRoot = transform.FindChild("AnimationRoot");
	}

	protected override void Update () {
		base.Update ();
		UpdateSkewRotation();
	}

	void UpdateSkewRotation() {
		// PerlinNoise gives about 0 to 1, so after subtracting 0.5 the noise is about -0.5 to 0.5.
		float noise = Mathf.PerlinNoise(Time.timeSinceLevelLoad * cPerlinTimeCoef, 0) - 0.5f;
		// Times 40 this sways by about 20 degrees either way; with a skew of 15, only the noise is
		// left.
		_animationRoot.localRotation = Quaternion.Euler(0, 0, noise * cPerlinRotationCoefY - _skewRotation + 15f);
	}

	public void InitVisual (float skewRotation) {
		_skewRotation = skewRotation;
		UpdateSkewRotation();
	}
}
