/*
 * Supplies offsets between a minimum and a maximum from a fixed table of values instead of a
 * random generator. Every caller shares one static cursor that steps through the table and wraps
 * around, so the same order of calls always yields the same offsets.
 */
using System;

[Serializable]
public class CreepPositionRandomizer 
{
	[NonSerialized]
	private static float[] RANDOM_FLOATS = new float[]
	{
		0.854675f,
		0.582922f,
		0.480945f,
		0.740967f,
		0.622658f,
		0.174004f,
		0.316223f,
		0.8635f,
		0.285398f,
		0.980974f,
		0.155187f,
		0.721664f,
		0.226359f,
		0.263406f,
		0.665535f,
		0.750045f,
		0.571818f,
		0.27257f,
		0.878053f,
		0.961425f,
		0.337986f,
		0.323157f,
		0.3166f,
		0.548079f,
		0.833762f,
		0.556455f,
		0.048284f,
		0.613109f,
		0.969868f,
		0.904036f,
		0.510395f,
		0.894649f,
		0.222021f,
		0.147032f,
		0.155708f,
		0.616637f,
		0.889347f,
		0.109865f,
		0.917791f,
		0.176502f,
		0.802099f,
		0.995548f,
		0.559114f,
		0.836837f,
		0.189924f,
		0.26204f,
		0.674111f,
		0.27472f,
		0.713948f,
		0.513087f,
		0.117606f,
		0.139333f,
		0.733945f,
		0.859322f,
		0.783351f,
		0.649018f,
		0.030374f,
		0.828804f,
		0.511003f,
		0.938025f,
		0.709056f,
		0.21599f,
		0.987987f,
		0.991713f		
	};
	
	[NonSerialized]
	private static int s_currentIndex = 0;
	
	/// <summary>
	/// Maps the next table entry linearly onto the range; for example, GetOffset(-2, 2) with the
	/// first entry 0.854675 gives -2 + 0.854675 * 4 = 1.4187.
	/// </summary>
	public static float GetOffset(float minOffset, float maxOffset)
	{
		float randomFloat = RANDOM_FLOATS[s_currentIndex++];
		// The cursor has already been advanced past the entry just read, so it returns to the
		// first entry right after the last one is used.
		if (s_currentIndex == RANDOM_FLOATS.Length)
			s_currentIndex = 0;
	
		return minOffset + randomFloat * (maxOffset - minOffset);
	}
}
