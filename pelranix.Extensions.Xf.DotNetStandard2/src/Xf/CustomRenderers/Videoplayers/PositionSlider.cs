/*
 * Slider that works in TimeSpan terms for media playback. Setting Duration sets the slider Maximum
 * in seconds, and setting Position moves the thumb. Moving the thumb writes back to Position.
 * Position binds two-way by default, and Duration binds one-way.
 */
namespace Pelranix.Components.Extensions.Xf.CustomRenderers.Videoplayers
{
  using System;
  using Xamarin.Forms;

  public class PositionSlider : Slider
  {

    #region Duration

    public static readonly BindableProperty DurationProperty = BindableProperty.Create(propertyName: nameof(Duration), returnType: typeof(TimeSpan),
                                                                             declaringType: typeof(PositionSlider), defaultValue: new TimeSpan(1),
                                                                             defaultBindingMode: BindingMode.OneWay,
                                                                             propertyChanged: (bindable, oldValue, newValue) =>
                                                                             {
                                                                               // A zero or negative duration gives a Maximum of 1,
                                                                               // which keeps the slider range non-empty.
                                                                               double _tmpNewValueAsDouble = ((TimeSpan)newValue).TotalSeconds;
                                                                               ((Slider)bindable).Maximum = _tmpNewValueAsDouble <= 0 ? 1 : _tmpNewValueAsDouble;
                                                                             });

    public TimeSpan Duration
    {
      get => (TimeSpan)GetValue(DurationProperty);
      set => SetValue(DurationProperty, value);
    }

    #endregion Duration

    #region Position

    /// <summary>
    /// Position is converted to Value in total seconds, so 1 min 30 s becomes 90.
    /// </summary>
    public static readonly BindableProperty PositionProperty = BindableProperty.Create(propertyName: nameof(Position), returnType: typeof(TimeSpan),
        declaringType: typeof(PositionSlider), defaultValue: new TimeSpan(0, 0, 0),
        defaultBindingMode: BindingMode.TwoWay,
                                                                             propertyChanged: (bindable, oldValue, newValue) =>
                                                                             {
                                                                               ((Slider)bindable).Value = ((TimeSpan)newValue).TotalSeconds;
                                                                             });

    public TimeSpan Position
    {
      get => (TimeSpan)GetValue(PositionProperty);
      set => SetValue(PositionProperty, value);
    }

    #endregion Position

    public PositionSlider()
    {

      // Watching Value closes the loop from thumb moves back to Position.
      PropertyChanged += (sender, args) =>
      {

        if (args.PropertyName == @"Value")
        {

          TimeSpan _tmpPositionViaValue = TimeSpan.FromSeconds(Value);

          // The change is measured as a fraction of Duration, and Position is written only above
          // 1%. This stops the Position-to-Value update from echoing back and ignores small
          // jitter. With Duration 100 s and Position 50 s, a Value of 50.5 gives 0.005 and no
          // write, while 52 gives 0.02 and Position becomes 52 s.
          double _tmpDiffPositions = Math.Abs(_tmpPositionViaValue.TotalSeconds - Position.TotalSeconds) / Duration.TotalSeconds;
          if (_tmpDiffPositions > 0.01)
          {
            Position = _tmpPositionViaValue;
          }

        }

      };

    }

  }

}
