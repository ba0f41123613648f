using System;

namespace Pelranix.Components.Extensions.Xf.CustomRenderers.Videoplayers
{

  /// <summary>
  /// Time is set only by the constructor.
  /// </summary>
  public class SeekToEventArgs : EventArgs
  {

    /// <summary>
    /// Gets the time position to seek to.
    /// </summary>
    public TimeSpan Time { get; private set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SeekToEventArgs"/> class.
    /// </summary>
    /// <param name="_Time">The time position to seek to.</param>
    public SeekToEventArgs(TimeSpan _Time)
    {
      Time = _Time;
    }

  }

}
