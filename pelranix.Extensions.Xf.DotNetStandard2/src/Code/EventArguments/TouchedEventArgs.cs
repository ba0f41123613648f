/*
 * Event data that carries a numeric button id and an arbitrary tag object, both fixed at
 * construction.
 */
using System;

namespace Pelranix.Components.Extensions.Code.EventArguments
{

  public class TouchedEventArgs : EventArgs
  {
    public Object Tag { get; private set; }
    public int ButtonId { get; private set; }

    public TouchedEventArgs(int _ButtonId, object tag)
    {
      this.Tag = tag;
      this.ButtonId = _ButtonId;
    }

  }

}
