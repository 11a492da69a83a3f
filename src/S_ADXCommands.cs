using UnityEngine;



// ADX2 CriWareを使うために必要
using CriWare;
using CriWare.Assets;


public class S_ADXCommands : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
   
    
    /// <summary>
    /// cueReference.AcbAsset must be assigned. The id picks a cue inside that ACB.
    /// </summary>
    public static void playCue(CriAtomExPlayer ExPlayer, CriAtomCueReference cueReference, int id)
    {
        ExPlayer.SetCue(cueReference.AcbAsset.Handle, id);
        ExPlayer.Start();
    }

    public static void playCueB(CriAtomExPlayer ExPlayer, CriAtomCueReference cueReference, int id,ref CriAtomExPlayback Playback)
    {
        ExPlayer.SetCue(cueReference.AcbAsset.Handle, id);
        Playback = ExPlayer.Start();
    }

    /// <summary>
    /// This stops only the given playback, not the whole player.
    /// </summary>
    public static void stopCueB(CriAtomExPlayback Playback)
    {
        Playback.Stop();
    }

}
