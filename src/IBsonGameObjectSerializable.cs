/*
 * IBsonSerializable object that also has an InitAfterLoad step, which is given the
 * LevelPlaygroundScript.
 */
using Shared;

public interface IBsonGameObjectSerializable : IBsonSerializable
{
	void InitAfterLoad(LevelPlaygroundScript levelPlayground);
}
