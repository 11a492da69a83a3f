using UnityEngine;



// ADX2 CriWareを使うために必要
using CriWare;
using CriWare.Assets;


/// <summary>
/// Holds a separate player and cue reference for the rolling sound and for the stop sound.
/// </summary>
public class S_ADXBidama : MonoBehaviour
{
    // ADX2音源を操作するための変数を用意
    private CriAtomExPlayer BidamaRollPlayer;
    private CriAtomExPlayer StopBidamaPlayer;

    [SerializeField] private CriAtomCueReference BidamaRoll = new CriAtomCueReference();
    [SerializeField] private CriAtomCueReference StopBidama = new CriAtomCueReference();

    // Start is called before the first frame update
    void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
        
    }
   
}
