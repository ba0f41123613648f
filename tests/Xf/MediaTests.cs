/*
 * Checks the timer and the media helpers: a timer that ticks on the main loop, a camera whose
 * picture event comes back on the main thread, a media player that holds calls until its renderer
 * is ready, the video source converter and a position slider. The renderer side is simulated by
 * the Internal delegates and events the tests set, and values changed on the main loop are read
 * through Main.Loop.Invoke.
 */
using Pelranix.Components.Extensions.CustomRenderers;
using Pelranix.Components.Extensions.Xf.CustomRenderers.Videoplayers;
using Xunit;
using Timer = Pelranix.Components.Extensions.Helpers.Timer;

namespace Zalridex.Tests.Xf
{
    public class MediaTests
    {
        [Fact]
        public void Timer_TicksUntilStopped()
        {
            var timer = new Timer { Interval = TimeSpan.FromMilliseconds(30) };
            int ticks = 0, ticks2 = 0;
            timer.Tick += (s, e) => ticks++;
            timer.Tick2 += (s, e) => { if (e.Timer == timer) ticks2++; };

            timer.Start();
            // WaitFor checks on the main thread; at least three ticks with equal counts show that
            // both events fire on each tick.
            Assert.True(TestPlatform.WaitFor(() => ticks >= 3 && ticks2 == ticks, 3));
            Main.Loop.Invoke(timer.Stop);
            int stopped = ticks;
            // 150 ms is five intervals, time for several ticks had the timer kept running.
            Thread.Sleep(150);

            Assert.Equal(stopped, Main.Loop.Invoke(() => ticks));
            Assert.False(timer.Enabled);
        }

        [Fact]
        public void Camera_CaptureBringsPictureTakenOnMainThread()
        {
            var camera = new Camera();
            // The platform's renderer takes the picture it is asked for.
            camera.InternalCapturePhoto += (s, e) => camera.OnPictureTaken("/pictures/IMG_1.jpg");
            string taken = null;
            // The handler records the name only when it runs on the main thread, so the equality
            // check below also checks the thread.
            camera.PictureTaken += (s, e) => taken = Main.Loop.IsMainThread ? e.FileName : "not on the main thread";

            camera.CapturePhoto();

            Assert.True(TestPlatform.WaitFor(() => taken != null, 3));
            Assert.Equal("/pictures/IMG_1.jpg", taken);
        }

        [Fact]
        public void MediaPlayer_QueuesOpenAndStartUntilRendererIsInitialized()
        {
            var calls = new List<string>();
            var position = TimeSpan.Zero;
            var player = new MediaPlayer
            {
                InternalOpenVideoPath = p => calls.Add("open " + p),
                InternalOpenVideoUrl = u => calls.Add("url " + u),
                InternalStart = () => calls.Add("start"),
                InternalSeekTo = p => calls.Add("seek"),
                InternalStop = () => calls.Add("stop"),
                InternalGetCurrentPostion = () => position,
            };
            TimeSpan reported = TimeSpan.Zero;
            player.CurrentPositionChanged += (s, e) => reported = e.CurrentPosition;

            player.OpenVideoPath("a.mp3");
            player.OpenVideoPath("b.mp3");
            player.Start();
            player.SeekTo(TimeSpan.FromSeconds(1));
            // Nothing reaches the renderer before it is initialized.
            Assert.Empty(calls);

            Main.Loop.Invoke(player.InternalFromRenderer_SetIsRendererInitialized);
            // On initialization only the last open and the start are passed on; the first open and
            // the seek are dropped.
            Assert.Equal(new[] { "open b.mp3", "start" }, calls);

            // While it plays, the renderer's position is reported.
            position = TimeSpan.FromSeconds(1.5);
            Assert.True(TestPlatform.WaitFor(() => reported == position, 3));
            Assert.Equal(position, Main.Loop.Invoke(() => player.CurrentPosition));
            Main.Loop.Invoke(player.Stop);
            Assert.Equal("stop", calls.Last());
        }

        [Fact]
        public void MediaPlayer_RendererTornDownByDisposeOnly_NotByTheFinalizer()
        {
            int teardowns = 0;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            void Abandon() => _ = new MediaPlayer { InternalDispose = () => Interlocked.Increment(ref teardowns) };
            Abandon();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Equal(0, teardowns);

            var player = new MediaPlayer { InternalDispose = () => teardowns++ };
            player.Dispose();
            // A second Dispose must not tear down again.
            player.Dispose();
            Assert.Equal(1, teardowns);
        }

        [Fact]
        public void VideoSourceConverter_AddressesBecomeUriSourcesTheRestResources()
        {
            var converter = new VideoSourceConverter();

            Assert.Equal("https://example.org/a.mp4", Assert.IsType<UriVideoSource>(converter.ConvertFromInvariantString("https://example.org/a.mp4")).Uri);
            // A file address is not turned into a Uri source but kept as a resource path.
            Assert.Equal("file:///tmp/a.mp4", Assert.IsType<ResourceVideoSource>(converter.ConvertFromInvariantString("file:///tmp/a.mp4")).Path);
            Assert.Equal("Videos/a.mp4", Assert.IsType<ResourceVideoSource>(converter.ConvertFromInvariantString("Videos/a.mp4")).Path);
            Assert.Throws<InvalidOperationException>(() => converter.ConvertFromInvariantString(" "));
        }

        [Fact]
        public void PositionSlider_FollowsDurationAndPositionWritesBackOnlyRealMoves()
        {
            var slider = new PositionSlider { Duration = TimeSpan.FromSeconds(200) };
            Assert.Equal(200, slider.Maximum);

            slider.Position = TimeSpan.FromSeconds(50);
            Assert.Equal(50, slider.Value);

            // 1 s of 200 is an echo (under 1 %); 70 s is a move of the user.
            slider.Value = 51;
            Assert.Equal(TimeSpan.FromSeconds(50), slider.Position);
            slider.Value = 120;
            Assert.Equal(TimeSpan.FromSeconds(120), slider.Position);

            slider.Duration = TimeSpan.Zero;
            // A zero duration gives a maximum of 1, not 0.
            Assert.Equal(1, slider.Maximum);
        }
    }
}
