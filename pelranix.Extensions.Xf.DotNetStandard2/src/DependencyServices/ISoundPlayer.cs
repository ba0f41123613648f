using System;
using System.Diagnostics.CodeAnalysis;

namespace Pelranix.Components.Extensions.DependencyServices
{ 
    /// <summary>
    /// Platform sound playback service; dispose releases the native player.
    /// </summary>
    public interface ISoundPlayer : IDisposable
    {
        #region properties
        /// <summary>
        /// Playback position of the currently opened sound.
        /// </summary>
        TimeSpan CurrentPosition { get; }
        #endregion

        #region events
        /// <summary>
        /// Completed fires when playback of the sound reaches its end.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances")]
        event EventHandler<EventArgs> Completed;
        #endregion

        #region methods

        /// <summary>
        /// Opens a sound
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <param name="volume">Volume.</param>
        void OpenSound(string filename, float volume);

        /// <summary>
        /// Plays a sound
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <param name="volume">Volume.</param>
        void PlaySound(string filename, float volume);

        /// <summary>
        /// Pause this instance.
        /// </summary>
        void Pause();



        /// <summary>
        /// Play this instance.
        /// </summary>
        void Play();



        /// <summary>
        /// Resume this instance.
        /// </summary>
        void Resume();



        /// <summary>
        /// Stop this instance.
        /// </summary>
        void Stop();

        #endregion
    }
}
