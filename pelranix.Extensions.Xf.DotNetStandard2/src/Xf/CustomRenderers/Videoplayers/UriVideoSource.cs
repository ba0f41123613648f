/*
 * Video source for a web address, held as a string in a bindable Uri property; ToString wraps the
 * address in angle brackets.
 */
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf.CustomRenderers.Videoplayers
{
  public class UriVideoSource : VideoSource
  {
    /// <summary>
    /// Defaults to null; the value stays a plain string and is not validated here.
    /// </summary>
    public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(UriVideoSource), default(string));

    /// <summary>
    ///   Gets/Sets Web connection for the file to show
    ///   e.g. https://domain.extension/something.txt
    /// </summary>
    public string Uri
    {
      get => (string)this.GetValue(UriProperty);
      set => SetValue(UriProperty, value);
    }

    public override string ToString()
    {
      return @"UriVideoSource <" + this.Uri + ">";
    }

  }

}
