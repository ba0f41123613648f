/*
 * Contract for asynchronously choosing a video and returning the chosen file as a string.
 */
using System.Threading.Tasks;

namespace Pelranix.Components.Extensions.Xf.CustomRenderers.Videoplayers
{
    public interface IVideoPicker
    {
        Task<string> GetVideoFileAsync();
    }
}
