/*
 * Spreads coin labels round-robin over coinBoosts. ShowCoins starts at cursor x and tries at most
 * three slots, using the first whose coin is hidden. The cursor moves past each slot tried and
 * wraps at the array end. If none of the three is free, nothing is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiCoinPool : MonoBehaviour {

    public static UiCoinPool Instance;

    public UiCoinBoost[] coinBoosts;

    private int x = 0;

    void Start () {
        // The first instance keeps the static slot; later ones leave it unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
        
    }
	
	void Update () {
	
	}

    

    public void ShowCoins( int amount, Vector3 pos)
    {
        bool isFree = false;
        int z = 0;

        while( !isFree && z < 3 )
        {
            if(coinBoosts[x].coin.activeSelf == false)
            {
                coinBoosts[x].Show(amount, pos);
                isFree = true;
            }

            x++;
            z++;

            if(x == coinBoosts.Length)
            {
                x = 0;
            }
        }
        
    }
}
