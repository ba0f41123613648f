// Stand-in for the Xamarin.Android (Mono.Android) members that 003 calls. There is no Android
// runtime here: each member does the small part 003 relies on and keeps what was applied (window
// flags, sound effects, vibrations, shadow layer) so the example and the tests can read it back.
using System;
using System.Collections.Generic;

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
        }
    }
}

namespace Android.App
{
    public class Activity : Content.Context
    {
        private readonly Views.View m_Content = new Views.View();
        private readonly OS.Vibrator m_Vibrator = new OS.Vibrator();

        public Views.Window Window { get; } = new Views.Window();

        public T FindViewById<T>(int id) where T : Views.View
        {
            return id == Resource.Id.Content ? (T)m_Content : null;
        }

        public override object GetSystemService(string name)
        {
            return name == VibratorService ? m_Vibrator : null;
        }
    }
}

namespace Android.Content
{
    public abstract class Context
    {
        public const string VibratorService = "vibrator";

        public abstract object GetSystemService(string name);
    }
}

namespace Android.Graphics
{
    public readonly record struct Color(byte R, byte G, byte B, byte A);
}

namespace Android.OS
{
    public class Bundle
    { }

    public class Vibrator
    {
        /// <summary>Every effect handed to Vibrate, oldest first.</summary>
        public List<VibrationEffect> Vibrations { get; } = new List<VibrationEffect>();

        public void Vibrate(VibrationEffect vibe)
        {
            Vibrations.Add(vibe);
        }
    }

    public class VibrationEffect
    {
        public const int DefaultAmplitude = -1;

        public long Duration { get; private set; }
        public int Amplitude { get; private set; }

        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude)
        {
            // Android refuses a one-shot that does not last.
            if (milliseconds <= 0)
            {
                throw new ArgumentException("Timing must be positive: " + milliseconds, nameof(milliseconds));
            }
            return new VibrationEffect { Duration = milliseconds, Amplitude = amplitude };
        }
    }
}

namespace Android.Views
{
    public enum SoundEffects
    {
        Click = 0
    }

    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80,
        Fullscreen = 0x400
    }

    public class WindowManagerLayoutParams
    {
        public WindowManagerFlags Flags { get; set; }
    }

    public class Window
    {
        private WindowManagerFlags m_AppliedFlags;

        /// <summary>
        /// A copy of the window's layout: a change takes effect only when it is assigned back.
        /// </summary>
        public WindowManagerLayoutParams Attributes
        {
            get { return new WindowManagerLayoutParams { Flags = m_AppliedFlags }; }
            set { m_AppliedFlags = value.Flags; }
        }
    }

    public class View
    {
        /// <summary>Every sound effect played on this view, oldest first.</summary>
        public List<SoundEffects> PlayedSoundEffects { get; } = new List<SoundEffects>();

        public void PlaySoundEffect(SoundEffects soundConstant)
        {
            PlayedSoundEffects.Add(soundConstant);
        }
    }

    public class ViewGroup : View
    { }
}

namespace Android.Widget
{
    public class TextView : Views.View
    {
        public float ShadowRadius { get; private set; }
        public float ShadowDx { get; private set; }
        public float ShadowDy { get; private set; }
        public Graphics.Color ShadowColor { get; private set; }

        public void SetShadowLayer(float radius, float dx, float dy, Graphics.Color color)
        {
            ShadowRadius = radius;
            ShadowDx = dx;
            ShadowDy = dy;
            ShadowColor = color;
        }
    }
}

// 003 names these namespaces in using directives without calling anything from them.
namespace Android.Content.PM { internal static class NamespaceOnly { } }
namespace Android.Media { internal static class NamespaceOnly { } }
namespace Android.Runtime { internal static class NamespaceOnly { } }
