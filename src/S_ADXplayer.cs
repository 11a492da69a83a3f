/*
 * Holds one ADX2 player and an inspector-set cue sheet reference. Its public parameterless
 * methods, one per game event, each play a fixed cue id from that sheet through
 * S_ADXCommands.playCue, which sets the cue and starts it. Because they are public and take no
 * arguments, they can be wired to UI events or called from other scripts.
 */
using UnityEngine;



// ADX2 CriWareを使うために必要
using CriWare;
using CriWare.Assets;


public class S_ADXplayer : MonoBehaviour
{
    // ADX2音源を操作するための変数を用意
    private CriAtomExPlayer ExPlayer;

    // [Inspecter]に **何番のCueID** を変数にしてredererenceする箱
    [SerializeField] private CriAtomCueReference cueReference = new CriAtomCueReference();

    // Start is called before the first frame update
    void Start()
    {
        // The player exists only after Start runs, so a method below called earlier would hand a
        // null player to playCue.
        ExPlayer = new CriAtomExPlayer();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// ADX_OptionClose plays the same cue 0, so both names give the same sound.
    /// </summary>
    public void ADX_()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference , 0);
    }

    /// <summary>
    /// S_ADXTitle starts this same cue id 14 on its own player in Start.
    /// </summary>
    public void ADX_PlayTitleMusic()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 14);
    }

    public void ADX_GameStart()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 15);
    }

    public void ADX_OptionOpen()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 29);
    }
    public void ADX_OptionClose()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 0);
    }

    public void ADX_GoDice()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 9);
    }

    public void ADX_GoDice_San()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 20);
    }

    public void ADX_Dice_Good()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 12);
    }

    public void ADX_Dice_Bad()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 21);
    }

    public void ADX_Dice_Safe()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 22);
    }

    public void ADX_Find()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 24);
    }

    public void ADX_GetItem()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 4);
    }

    /// <summary>
    /// Uses cue 26, which is separate from the cue 4 of ADX_GetItem; the caller decides which one
    /// applies.
    /// </summary>
    public void ADX_GetItem_first()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 26);

    }

    public void ADX_InventoryOpen()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 5);
    }

    public void ADX_InventoryUI_Move()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 7);
    }

    public void ADX_InventoryUI_Decide()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 23);
    }

    public void ADX_InventoryUI_Back()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 6);
    }

    public void ADX_UseSuccess()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 27);
    }

    public void ADX_UseMiss()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 28);
    }

    public void ADX_MiniPazzleStart()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 19);
    }

    public void ADX_MiniPazzleClear()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 18);
    }

    public void ADX_SmallDoor()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 32);
    }

    public void ADX_BigDoor()
    {
        S_ADXCommands.playCue(ExPlayer, cueReference, 33);
    }

    public void ADX_GameClear()
    {
        // Like the rest, this only starts a cue; nothing here keeps the playback or stops earlier
        // sounds on the player.
        S_ADXCommands.playCue(ExPlayer, cueReference, 31);
    }

}
