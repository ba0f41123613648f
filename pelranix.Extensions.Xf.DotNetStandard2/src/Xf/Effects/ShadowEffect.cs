/*
 * Routing effect that carries a shadow radius, color and X/Y offsets to the platform effect
 * resolved by the name given to the base constructor.
 */
using Xamarin.Forms;

namespace Pelranix.Components.Extensions.Xf.Effects
{

  public class ShadowEffect : RoutingEffect
  {
    public float Radius { get; set; }
    public Color Color { get; set; }
    public float DistanceX { get; set; }
    public float DistanceY { get; set; }
    public ShadowEffect() : base("Bravelio.ShadowEffect")
    {

    }

  }

}
