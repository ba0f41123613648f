/*
 * Android effect, exported as "ShadowEffect" in the "Bravelio" group, that copies a ShadowEffect's
 * radius, offsets and color onto a TextView's shadow layer when attached. Controls that are not
 * TextViews, and elements without a ShadowEffect, are left unchanged.
 */
using Android.Graphics;
using Android.Widget;
using Pelranix.Components.Extensions.Xf.Effects;
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("Bravelio")]
[assembly: ExportEffect(typeof(Pelranix.Components.Extensions.Effects.ShadowEffectDroid), "ShadowEffect")]

namespace Pelranix.Components.Extensions.Effects
{
    public class ShadowEffectDroid : PlatformEffect
    {
        protected override void OnAttached()
        {
            try
            {
                var control = Control as TextView;

                if (control != null)
                {
                    // Only the first ShadowEffect on the element is used; any later ones are
                    // ignored.
                    var effect =
                        (ShadowEffect)Element.Effects.FirstOrDefault(e => e is ShadowEffect);
                    if (effect != null)
                    {
                        float radius = effect.Radius;
                        float distanceX = effect.DistanceX;
                        float distanceY = effect.DistanceY;
                        // The Xamarin.Forms color is converted to an Android color, as
                        // SetShadowLayer requires.
                        Android.Graphics.Color color = effect.Color.ToAndroid();
                        control.SetShadowLayer(radius, distanceX, distanceY, color);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("Cannot set property on attached control. Error: {0}", ex.Message);
                // Rethrows after logging, so the failure still reaches Xamarin.Forms.
                throw;
            }
        }
        protected override void OnDetached()
        {
            
        }
    }
}
