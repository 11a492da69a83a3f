/*
 * Plays ADX2 footstep cues from the movement of PlayerObject. Update compares its position with
 * the mean of the last three frames to switch moveflag between still (0) and moving (1, then 2
 * after the first step). It plays cue 2 on starting and cue 3 on stopping, while the Moving
 * coroutine repeats cue 0 and stores its playback. Every frame, the P key chooses the selector
 * label applied to that stored playback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



// ADX2 CriWareを使うために必要
using CriWare;
using CriWare.Assets;


public class S_ADXFootSteps : MonoBehaviour
{
    // ADX2音源を操作するための変数を用意
    private CriAtomExPlayer ExPlayer;
   

    // [Inspecter]に **何番のCueID** を変数にしてredererenceする箱
    [SerializeField] private CriAtomCueReference cueReference = new CriAtomCueReference();

    // 歩音の再生が終わるまで処理を止める用
    private CriAtomExPlayback AshiotoPlayback;

    public GameObject PlayerObject;
    public float span;
    Vector3 BeforeV;
    Vector3 BeforeV2;
    Vector3 BeforeV3;

    public int moveflag = 0;

    // Start is called before the first frame update
    void Start()
    {
        ExPlayer = new CriAtomExPlayer();

        BeforeV = PlayerObject.transform.position;
        BeforeV2 = BeforeV;
        BeforeV3 = BeforeV;
    }

    // Update is called once per frame
    void Update()
    {
        if(moveflag ==0)
        {
            // This relies on Unity's approximate Vector3 equality. After the player halts, the
            // three stored positions all match only on the third still frame, so a stop is noticed
            // a few frames late.
            if(BeforeV/3+BeforeV2/3+BeforeV3/3 != PlayerObject.transform.position )
            {
                moveflag = 1;
                S_ADXCommands.playCue(ExPlayer, cueReference,2);
                StartCoroutine("Moving");
            } 
        }
        
        else if(moveflag ==1 || moveflag == 2)
        {
            if(BeforeV/3+BeforeV2/3+BeforeV3/3 == PlayerObject.transform.position)
            {
                moveflag = 0;
                S_ADXCommands.playCue(ExPlayer, cueReference,3);
                StopCoroutine("Moving");
            }
        }
        
        BeforeV3 = BeforeV2;
        BeforeV2 = BeforeV;
        BeforeV = PlayerObject.transform.position;

        
        if(Input.GetKey(KeyCode.P)) // Pキーを押した時の処理
        {
            ExPlayer.SetSelectorLabel("Selector_0", "SelectorLabel_1");
            ExPlayer.Update(AshiotoPlayback);
        }
        else
        {
            ExPlayer.SetSelectorLabel("Selector_0", "SelectorLabel_0");
            ExPlayer.Update(AshiotoPlayback);
        }
    }
    IEnumerator Moving()
    {
        while (true)
        {
            if(moveflag == 1)
            {
                // The first step comes after a third of span, and later ones come every full span
                // while moveflag stays 2.
                yield return new WaitForSeconds(span / 3);
                S_ADXCommands.playCueB(ExPlayer, cueReference,0,ref AshiotoPlayback);
                moveflag = 2;
            }
            else if(moveflag == 2)
            {
                yield return new WaitForSeconds(span);
                S_ADXCommands.playCueB(ExPlayer, cueReference, 0, ref AshiotoPlayback);
            }
            
        }
        
    }
}
