// Stand-in for Master Audio: nothing is played; each sound and custom event is recorded in order
// for the host's `sounds` command.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        /// <summary>"sound NAME" and "event NAME", in the order they came.</summary>
        public static readonly List<string> Played = new List<string>();

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f)
        {
            Played.Add("sound " + sType);
            return true;
        }

        public static bool PlaySound(string sType) => PlaySoundAndForget(sType);

        public static void FireCustomEvent(string customEventName, Vector3 originPoint, bool logDupe = true) =>
            Played.Add("event " + customEventName);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SoundGroupAttribute : PropertyAttribute { }

    public class AudioEventGroup { }
}
