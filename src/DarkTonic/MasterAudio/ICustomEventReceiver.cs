/*
 * Declares what a component must provide to receive named custom events with a world position,
 * check their names, report its event groups, and register or unregister itself.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public interface ICustomEventReceiver
    {
        void CheckForIllegalCustomEvents();
        void ReceiveEvent(string customEventName, Vector3 originPoint);
        bool SubscribesToEvent(string customEventName);
        void RegisterReceiver();
        void UnregisterReceiver();
        IList<AudioEventGroup> GetAllEvents();
    }
}
