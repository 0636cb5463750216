/*
 * Static helpers for range tests, cubic Hermite curves and easing between two values with a
 * parameter t meant to run from 0 to 1. The int easing methods compute in float and cast back, so
 * results truncate toward zero.
 */
using UnityEngine;

namespace PrivaRia
{
	public class Math
	{
		public Math(){}

		public static bool	is_odd(int value){
			return (value & 1) == 1;
		}

		public static bool	is_in(float value, float low, float hi){
			return low <= value && value <= hi;
		}

		public static bool	is_out(float value, float low, float hi){
			return value < low || hi < value;
		}

		public static bool	is_in(int value, int low, int hi){
			// Casting the difference to uint makes a value below low wrap to a huge number, so one
			// comparison checks both bounds; requires low <= hi. Example: low 10, hi 20, value 5
			// gives 4294967291 > 10, so false.
			return (uint)(value - low) <= hi - low;
		}

		public static bool	is_out(int value, int low, int hi){
			return (uint)(value - low) > hi - low;
		}
		
		public static Vector3 hermite_curve_v3(Vector3 start, Vector3 end, Vector3 in_vec_to_start, Vector3 out_vec_to_end, float cur_time){
			Vector3	res = new Vector3();
			// Cubic Hermite basis: t = 0 yields start, t = 1 yields end, and the two tangent
			// vectors shape the path between.
			res = (2f * cur_time * cur_time * cur_time - 3f * cur_time * cur_time + 1) * start + 
				(cur_time * cur_time * cur_time - 2 * cur_time * cur_time + cur_time) * in_vec_to_start + 
				(-2 * cur_time * cur_time * cur_time + 3 * cur_time * cur_time) * end + 
				(cur_time * cur_time * cur_time - cur_time * cur_time) * out_vec_to_end;
			return	res;
		}

		public static Vector2 hermite_curve_v2(Vector2 start, Vector2 end, Vector2 in_vec_to_start, Vector2 out_vec_to_end, float cur_time){
			Vector2	res = new Vector2();
			res = (2f * cur_time * cur_time * cur_time - 3f * cur_time * cur_time + 1) * start + 
				(cur_time * cur_time * cur_time - 2 * cur_time * cur_time + cur_time) * in_vec_to_start + 
				(-2 * cur_time * cur_time * cur_time + 3 * cur_time * cur_time) * end + 
				(cur_time * cur_time * cur_time - cur_time * cur_time) * out_vec_to_end;
			return	res;
		}

		public class Interpolation{
			public Interpolation(){}
			public static int linear(int value, int to, float t){
				// Example from 0 to 100 at t 0.5: linear 50, slow_to_fast 25, fast_to_slow 75,
				// slow_fast_slow 50.
				return (int)(value + (to - value) * t);
			}
			public static int slow_to_fast(int value, int to, float t){
				return (int)(value + (to - value) * (t * t));
			}
			public static int fast_to_slow(int value, int to, float t){
				return (int)(value + (to - value) * (t * (2.0f - t)));
			}
			public static int slow_fast_slow(int value, int to, float t){
				return (int)(value + (to - value) * (t * t * (3.0f - 2.0f * t)));
			}
			
			public static float linear(float value, float to, float t){
				return value + (to - value) * t;
			}
			public static float slow_to_fast(float value, float to, float t){
				return value + (to - value) * (t * t);
			}
			public static float fast_to_slow(float value, float to, float t){
				return value + (to - value) * (t * (2.0f - t));
			}
			public static float slow_fast_slow(float value, float to, float t){
				return value + (to - value) * (t * t * (3.0f - 2.0f * t));
			}
			public static float cycle_of_coswave(int counter, float from, float to, float cycle){
				// Uses sine: with cycle 0.01, counter 50 gives to and counter 100 gives from
				// again, while counters 101 to 199 go past from in the other direction.
				return from + (to - from) * (Mathf.Sin(Mathf.PI * (float)counter * cycle));
			}
		}
	}
}
