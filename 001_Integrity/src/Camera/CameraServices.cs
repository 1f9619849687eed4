/*
 * Declares three camera contracts: one that registers and unregisters distance events, one that
 * follows an IFollowable into a given work event batch, and one exposing draw, update and work
 * descriptions.
 */
using Integrity.Component;
using Integrity.Utils;
using Integrity.Work;

namespace Integrity.Camera
{
    public interface ICameraDistanceService
    {
        void Register(CameraDistanceEvent cde);
        void UnRegister(CameraDistanceEvent cde);
    }

    public interface ICameraFollowService
    {
        void Follow(WorkEventBatch b, IFollowable v);
    }

    public interface ICameraService
    {
        CameraComponentDescription DrawDescription { get; }
        CameraComponentDescription UpdateDescription { get; }
        CameraComponentDescription WorkDescription { get; }
        ComponentDescriptionContainer DescriptionContainer { get; }
    }
}
