/*
 * Audio recording contract; Prepare returns a success flag and hands back a file name through its
 * out parameter.
 */
namespace Pelranix.Components.Extensions.DependencyServices
{    
    public interface ISoundRecorder
    {
        bool Prepare(out string fileName);
        void RecordAudio();
        void StopRecord();
    }
}
