/*
 * Video source that names an embedded resource through a bindable Path property, which defaults to
 * null. VideoSourceConverter creates this type for every string that is not an absolute non-file
 * URI.
 */
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf.CustomRenderers.Videoplayers
{
  public class ResourceVideoSource : VideoSource
  {
    public static readonly BindableProperty PathProperty = BindableProperty.Create(propertyName: nameof(Path), returnType: typeof(string),
                                                                                  declaringType: typeof(ResourceVideoSource), defaultValue: default(string));

    /// <summary>
    ///   Gets/Sets Path of the file as embedded resource
    ///   e.g. SomeMethod\SomeSubFolder\SomeFile.txt
    /// </summary>
    public string Path
    {
      get => (string)GetValue(PathProperty);
      set => SetValue(PathProperty, value);
    }

    /// <summary>
    /// Wraps the path in angle brackets for diagnostic output.
    /// </summary>
    public override string ToString()
    {
      return @"ResourceVideoSource <" + this.Path + ">";
    }

  }

}
