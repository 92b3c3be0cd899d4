/*
 * Serializable container pairing an hp value with an mp value.
 */
using System;

[Serializable]
public class HpMp
{
	public float hp;
	public float mp;

	public HpMp(float h, float m)
	{
		hp = h;
		mp = m;
	}
}
