/*
 * Factory for WorkEventAudioPlay; Create returns a new instance on each call.
 */
#region Using Statements
#endregion

namespace Integrity.Audio
{
    public class FactoryWorkEventAudioPlay : Utils.Factory<WorkEventAudioPlay>
    {
        protected override WorkEventAudioPlay Create()
        { return new WorkEventAudioPlay(); }
    }   
}
