// Plain stand-in for the ADX2 audio middleware (CriWare) as this project's scripts call it: a player
// that takes a cue of a cue sheet and starts it. No sound: each start is logged and kept, so that what
// a script played can be read.
using System.Collections.Generic;

namespace CriWare
{
    public sealed class CriAtomExAcb
    {
        internal readonly string name;
        internal CriAtomExAcb(string name) { this.name = name; }
    }

    public struct CriAtomExPlayback
    {
        // No sound is made, so there is nothing to stop.
        public void Stop() { }
    }

    public sealed class CriAtomExPlayer
    {
        internal static readonly List<int> log = new List<int>();
        internal static readonly Dictionary<string, string> labels = new Dictionary<string, string>();
        CriAtomExAcb acb;
        int cueId = -1;

        public void SetCue(CriAtomExAcb acb, int id) { this.acb = acb; cueId = id; }

        public CriAtomExPlayback Start()
        {
            log.Add(cueId);
            UnityEngine.Debug.Log("[ADX] cue " + cueId + (acb != null ? " of " + acb.name : ""));
            return new CriAtomExPlayback();
        }

        public void SetSelectorLabel(string selector, string label) => labels[selector] = label;
        public void Update(CriAtomExPlayback playback) { }
    }
}

namespace CriWare.Assets
{
    public sealed class CriAtomAcbAsset
    {
        public CriAtomExAcb Handle { get; }
        public CriAtomAcbAsset(string name) { Handle = new CriAtomExAcb(name); }
    }

    public sealed class CriAtomCueReference
    {
        public CriAtomAcbAsset AcbAsset;
    }
}
