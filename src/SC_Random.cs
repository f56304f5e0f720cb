/*
 * Linear congruential generator returning floats in [0, 1); Set reseeds it from the clock.
 */
using System;

public static class SC_Random{
	
	private static long _X = 0;
	public static float My_Random(){
		_X = (_X * 69069 + 1) % 4294967296; 
		return (float)_X/4294967296; 
	}
	public static void Set(){
		_X = DateTime.Now.Millisecond * DateTime.Now.Second;
	}
}
