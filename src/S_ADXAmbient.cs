using UnityEngine;


// ADX2 CriWareを使うために必要
using CriWare;
using CriWare.Assets;


public class S_ADXAmbient : MonoBehaviour
{
    // ADX2音源を操作するための変数を用意
    private CriAtomExPlayer ExPlayer;


    // [Inspecter]に **何番のCueID** を変数にしてredererenceする箱
    [SerializeField] private CriAtomCueReference cueReference = new CriAtomCueReference();


    private CriAtomExPlayback playback;
    // Start is called before the first frame update
    void Start()
    {
        ExPlayer = new CriAtomExPlayer();

        // Cue 8 starts once here, and nothing in this class stops it.
        S_ADXCommands.playCueB(ExPlayer, cueReference,8, ref playback);
    }


    // Update is called once per frame
    void Update()
    {
       
    }
}
