using UnityEngine;

// ADX2 CriWareを使うために必要
using CriWare;
using CriWare.Assets;

/// <summary>
/// The class name differs from the file name S_AXTTitle; renaming either affects how Unity finds
/// it.
/// </summary>
public class S_ADXTitle : MonoBehaviour
{
    // ADX2音源を操作するための変数を用意
    private CriAtomExPlayer ExPlayer;

    // [Inspecter]に **何番のCueID** を変数にしてredererenceする箱
    [SerializeField] private CriAtomCueReference cueReference = new CriAtomCueReference();

    // Start is called before the first frame update
    void Start()
    {
        ExPlayer = new CriAtomExPlayer();
        // Cue 14 plays once on Start. This class never stops it.
        S_ADXCommands.playCue(ExPlayer, cueReference, 14); // タイトルBGMを再生
    }

    // Update is called once per frame
    void Update()
    {
    }
}
