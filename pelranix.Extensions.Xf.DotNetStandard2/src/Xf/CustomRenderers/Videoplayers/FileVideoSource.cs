/*
 * Video source that names a file path through a bindable File property, which defaults to null;
 * ToString wraps the path in angle brackets for diagnostic output.
 */
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf.CustomRenderers.Videoplayers
{
  public class FileVideoSource : VideoSource
  {

    public static readonly BindableProperty FileProperty = BindableProperty.Create(propertyName: nameof(File), returnType: typeof(string), declaringType: typeof(FileVideoSource), defaultValue: default(string));

    /// <summary>
    ///   Gets/Sets Path of the file to show
    /// </summary>
    public string File
    {
      get => (string)GetValue(FileProperty);
      set => SetValue(FileProperty, value);
    }

    public override string ToString()
    {
      return @"FileVideoSource <" + this.File + @">";
    }

  }
}
