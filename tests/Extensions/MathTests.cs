/*
 * Checks numeric and small helper extensions with fixed input and output pairs. These include
 * rounding to integer types, clamping, median, percentile and modes, easing curves found by
 * reflection, and the keyed interval check. They also cover assorted string, date, enum,
 * exception, process and URI helpers.
 */
using System.Reflection;
using Pelranix.Components.Extensions.Classes.Ftp;
using Pelranix.Components.Extensions.Extensions;
using Pelranix.Components.Extensions.Helpers;
using Pelranix.Components.Extensions.Helpers.Maths;
using Xunit;

namespace Zalridex.Tests.Extensions
{
	public class MathTests
	{
		[Fact]
		public void Rounding_IsBankers_AndMinMaxClamps()
		{
			// Halves go to the even neighbour: 2.5 rounds to 2 and 3.5 to 4, while -2.6 rounds to
			// -3.
			Assert.Equal(2, MathEx.RoundToInt(2.5));
			Assert.Equal(4, MathEx.RoundToInt(3.5));
			Assert.Equal(-3L, MathEx.RoundToLong(-2.6));
			// -0.6 rounds to -1, outside uint, and 255.6 rounds to 256, outside byte, so both
			// throw OverflowException instead of wrapping.
			Assert.Throws<OverflowException>(() => MathEx.RoundToUint(-0.6));
			Assert.Throws<OverflowException>(() => MathEx.RoundToByte(255.6));

			// 25 is cut to the upper bound 20 and 5 is raised to the lower bound 10.
			Assert.Equal(20.0, 25.0.MinMax(10, 20));
			Assert.Equal(10.0, 5.0.MinMax(10, 20));
			Assert.Equal(20, MathEx.MinMax(5, 30, 20));
		}

		[Fact]
		public void Statistics_MedianPercentileModesLinear()
		{
			// An odd count gives the middle of the sorted values. The two ints 6 and 3 give 4,
			// while the same values as doubles give 4.5.
			Assert.Equal(3, new[] { 6, 1, 3 }.Median());
			Assert.Equal(4, new[] { 6, 3 }.Median());
			Assert.Equal(4.5, new[] { 6.0, 3.0 }.Median());
			Assert.Equal(2, new List<int> { 4, 1, 3, 2 }.MedianWithoutSort());
			// The 0.5 percentile of 1, 2, 3, 4 lies between 2 and 3 and is 2.5.
			Assert.Equal(2.5, new[] { 4.0, 1, 3, 2 }.Percentile(0.5));
			// Modes lists the most frequent values; when each value occurs once, the list is
			// empty.
			Assert.Equal(new[] { 2.0 }, new[] { 1.0, 2, 2, 3 }.Modes());
			Assert.Empty(new[] { 1.0, 2 }.Modes());
			// Null entries are passed over, so 3, null, 7 gives 7.
			Assert.Equal(7, MathEx.MaxOfMany(3, null, 7));
			// The line through (1, 3) and (3, 7) has slope 2 and intercept 1, so x = 5 gives 11,
			// compared to nine decimals.
			Assert.Equal(11, new AnalysisLinearFunction(1, 3, 3, 7).GetY(5), 9);
		}

		[Fact]
		public void Easing_AllCurvesMapZeroToZeroAndOneToOne()
		{
			// Every public static method of AnimationEasing becomes an EasingFunction delegate;
			// CreateDelegate throws for any method whose signature doesn't match. The count of 12
			// fails when a curve is added or removed.
			var curves = typeof(AnimationEasing).GetMethods(BindingFlags.Public | BindingFlags.Static)
				.Select(m => (m.Name, f: m.CreateDelegate<EasingFunction>())).ToList();

			Assert.Equal(12, curves.Count);
			foreach (var (name, f) in curves)
			{
				Assert.True(Math.Abs(f(0)) < 1e-9, name + "(0) = " + f(0));
				Assert.True(Math.Abs(f(1) - 1) < 1e-9, name + "(1) = " + f(1));
			}
			// Both InOut curves must pass through 0.5 at the midpoint.
			Assert.Equal(0.5, AnimationEasing.CubicInOut(0.5), 9);
			Assert.Equal(0.5, AnimationEasing.BounceInOut(0.5), 9);
		}

		[Fact]
		public void IntervallCheck_TestWithoutStartingCycle_AndLastTimeStamp()
		{
			var check = new IntervallCheck<int>();
			check.SetIntervalM(1, TimeSpan.FromMinutes(1));

			// With false the check reports elapsed without starting a cycle, so the next call is
			// still elapsed, and that call starts the cycle.
			Assert.True(check.IsElapsedM(1, false));
			Assert.True(check.IsElapsedM(1));
			Assert.False(check.IsElapsedM(1));
			// Moving the last time stamp two minutes back makes the one-minute interval elapsed
			// again.
			check.SetLastTimeStampM(1, DateTime.Now.AddMinutes(-2));
			Assert.True(check.IsElapsedM(1));
			// unknown keys get DefaultTimeSpan (one minute)
			Assert.True(check.IsElapsedM(2));
			Assert.False(check.IsElapsedM(2));
		}

		[Fact]
		public void SmallExtensions()
		{
			// SecureSubstring cuts the length to what is left, and a start past the end gives an
			// empty string instead of throwing.
			Assert.Equal("lo", "Hallo".SecureSubstring(3, 10));
			Assert.Equal("", "Hallo".SecureSubstring(9));
			Assert.Equal("a b c", "  a  b   c ".TrimInner());
			Assert.Equal("Anne Marie", "aNNE mARIE".RecaseName());
			// IsBetween excludes the bounds and IsBetweenOrEqual includes them.
			Assert.False(5.IsBetween(5, 10));
			Assert.True(5.IsBetweenOrEqual(5, 10));
			Assert.Equal("1d 02:03:04", new TimeSpan(1, 2, 3, 4).GetShortTimeString());
			// One day after the Unix epoch is 86400 seconds.
			Assert.Equal(86400L, DateTimeHelpers.ToEpoch(new DateTime(1970, 1, 2)));
			Assert.Equal(new DateTime(1970, 1, 2), DateTimeHelpers.FromEpoch(86400));
			// GetDateTimeOfYear compares by position within the year, so 29 February comes before
			// 1 March even of an earlier year.
			Assert.True(new DateTime(2024, 2, 29).GetDateTimeOfYear() < new DateTime(2023, 3, 1).GetDateTimeOfYear());
			Assert.Equal("ReadOnly, Hidden", (FileAttributes.ReadOnly | FileAttributes.Hidden).GetEnumDescription());
			Assert.Equal("a | b", new Exception("a", new Exception("b")).GetMessageAndInnerMessages());
			// The quoted first part, space included, becomes the file name and the rest becomes
			// the arguments.
			ProcessHelper.SplitCommandParts("\"/usr/bin/my tool\" -x 1", out string file, out string arguments);
			Assert.Equal(("/usr/bin/my tool", "-x 1"), (file, arguments));
			// Append joins the segments with single slashes, whatever slashes they carry.
			Assert.Equal(new Uri("https://host.example/api/zalridex/get"), new Uri("https://host.example/api/").Append("/zalridex/", "get"));
		}
	}
}
