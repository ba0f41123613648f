/*
 * Maps animation progress, expected from 0 to 1, onto an eased value for quadratic, cubic, sine
 * and bounce curves. Each curve comes as In (slow start), Out (slow end) and InOut (both halves
 * joined at 0.5). The functions hold no state, so any of them can be called in any order.
 */
using System;

namespace Pelranix.Components.Extensions.Helpers
{
	/// <summary>
	/// Funktionen für Easing:
	/// </summary>
	public static class AnimationEasing
	{
		#region Sinus

		public static double QuadraticIn(double percentage)
		{
			return percentage * percentage;
		}

		public static double QuadraticOut(double percentage)
		{
			// Equals 1 - (1 - p)², so the curve slows toward the end; p = 0.5 gives 0.75.
			return -1.0 * percentage * (percentage - 2.0);
		}

		public static double QuadraticInOut(double percentage)
		{
			// Doubling puts the first half into 0..1, where 0.5 * p² reaches 0.5 at input 0.5.
			percentage *= 2.0;
			if (percentage < 1.0)
				return 0.5 * percentage * percentage;

			// Shifts the second half back to 0..1; at input 1, p becomes 1 and -0.5 * (1 * -1 - 1)
			// = 1.
			--percentage;
			return -0.5 * (percentage * (percentage - 2.0) - 1.0);
		}

		public static double CubicIn(double percentage)
		{
			return percentage * percentage * percentage;
		}

		public static double CubicOut(double percentage)
		{
			// Shifts the input to -1..0 so the cubic ends at 1; p = 0.5 gives -0.125 + 1 = 0.875.
			--percentage;
			return percentage * percentage * percentage + 1.0;
		}

		public static double CubicInOut(double percentage)
		{
			percentage *= 2.0;
			if (percentage < 1.0)
				return 0.5 * percentage * percentage * percentage;

			// Shifting the second half to -1..0 makes the cubic end at 1: at input 1 the value is
			// 0.5 * (0 + 2) = 1.
			percentage -= 2.0;
			return 0.5 * (percentage * percentage * percentage + 2.0);
		}

		public static double SinusIn(double percentage)
		{
			return -1.0 * Math.Cos(percentage * (Math.PI / 2)) + 1.0;
		}

		public static double SinusOut(double percentage)
		{
			return Math.Sin(percentage * (Math.PI / 2));
		}

		public static double SinusInOut(double percentage)
		{
			// transform 0..1 to 1..-1 (1=pi:one period of the sine wave )
			return -0.5 * (Math.Cos(Math.PI * percentage) - 1.0);
		}

		#endregion

		#region Bounce

		public static double BounceIn(double progress)
		{
			// BounceIn is the mirrored curve: 1 - BounceOut(1 - p) maps 0 to 0 and 1 to 1.
			return 1 - BounceOut(1 - progress);
		}

		public static double BounceOut(double progress)
		{
			// Four parabola pieces end at 1/2.75, 2/2.75, 2.5/2.75 and 1, and 7.5625 is 2.75². At
			// 1/2.75 the first piece gives exactly 1, and the second piece gives 0.25 + 0.75 = 1,
			// so the curve stays continuous.
			if (progress < (1 / 2.75))
			{
				return 7.5625 * progress * progress;
			}
			else if (progress < (2 / 2.75))
			{
				// The compound assignment runs before the right-hand progress is read, so both
				// factors use the shifted value.
				return 7.5625 * (progress -= (1.5 / 2.75)) * progress + 0.75;
			}
			else if (progress < (2.5 / 2.75))
			{
				return 7.5625 * (progress -= (2.25 / 2.75)) * progress + 0.9375;
			}

			return 7.5625 * (progress -= (2.625 / 2.75)) * progress + 0.984375;
		}

		public static double BounceInOut(double t)
		{
			// Each half squeezes a full bounce into half the range; at t = 0.5 the second branch
			// gives BounceOut(0) * 0.5 + 0.5 = 0.5.
			if (t < 0.5) return BounceIn(t * 2.0) * 0.5;
			return BounceOut(t * 2.0 - 1.0) * 0.5 + 0.5;
		}

		#endregion
	}
}
