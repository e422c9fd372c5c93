/*
 * Stores the player's chosen bike, per-bike accessory indices and body colour, and a few counters
 * in Unity PlayerPrefs. Each getter reads the saved value with a fallback default, and each setter
 * writes straight through. Per-bike keys are built from the enum's integer value, so reordering
 * eBike or eAccesory would point existing saves at different entries. Only LastViewedBike is held
 * in memory, and it is lost between sessions.
 */
using UnityEngine;

public class BikeConfiguration {

    public BikeConfiguration() { }

    private eBike _lastViewedBike;
    public eBike LastViewedBike {
        set {
            _lastViewedBike = value;
        }
        get {
            return _lastViewedBike;
        }
    }

    //COCHE QUE ESTA USANDO EL USUARIO
    public eBike GetBike() 
    {
        // Key "C" holds the selected bike; it defaults to Vespa.
        return (eBike)PlayerPrefs.GetInt("C", (int)eBike.Vespa);
    }

    public void SetBike(eBike pType) 
    {
        PlayerPrefs.SetInt("C", (int)pType);
    }


    //ACCESORIOS QUE ESTA USANDO EL USUARIO
    public int GetAccesory(eBike pType, eAccesory pAcc) 
    {
            // The key is "C", then the bike number, "_", and the accessory number. For example,
            // bike 2 with accessory 1 gives "C2_1". Accessories that were never set return index
            // 0.
            return PlayerPrefs.GetInt("C"+(int)pType+"_"+(int)pAcc, 0);
    }

    public void SetAccesory(eBike pType, eAccesory pAcc, int index) 
    {
            PlayerPrefs.SetInt("C"+(int)pType+"_"+(int)pAcc, index);
    }

    //COLOR QUE ESTA USANDO EL USUARIO
    public Color GetCarColorRGB(eBike pType) 
    {
        Color _tc = Color.white;
        // Each channel has its own key, and alpha is not saved, so it stays at Color.white's 1. A
        // bike with no saved colour reads as grey (0.7, 0.7, 0.7).
        _tc.r = PlayerPrefs.GetFloat("COLR"+(int)pType+"_", 0.7f); //Color inicial (se usa el mismo para todas las motos)
        _tc.g = PlayerPrefs.GetFloat("COLG"+(int)pType+"_", 0.7f);
        _tc.b = PlayerPrefs.GetFloat("COLB"+(int)pType+"_", 0.7f);
        return _tc;
    }

    public void SetCarColorRGB(eBike pType, Color color) 
    {
        PlayerPrefs.SetFloat("COLR"+(int)pType+"_",color.r);
        PlayerPrefs.SetFloat("COLG"+(int)pType+"_",color.g);
        PlayerPrefs.SetFloat("COLB"+(int)pType+"_",color.b);
    }

    public bool GetDefaultColorSetted(eBike pType) 
    {
        // Only a stored 1 counts as true. SetDefaultColorSetted only ever writes 1, so this class
        // offers no way to clear the flag.
        return PlayerPrefs.GetInt("DefaultColorSetted_"+(int)pType, 0)==1;
    }

    public void SetDefaultColorSetted(eBike pType) 
    {
        PlayerPrefs.SetInt("DefaultColorSetted_"+(int)pType, 1);
    }

    public void SetFreeBikes(int i){
        PlayerPrefs.SetInt ("FreeBike", i);
    }

    public int GetFreeBikes(){
        return PlayerPrefs.GetInt ("FreeBike", 0);
    }

    public void SetFreeDrivers(int i){
        PlayerPrefs.SetInt ("keyFreeDriver", i);
    }

    public int GetFreeDrivers(){
        return PlayerPrefs.GetInt ("keyFreeDriver", 0);
    }

    public void SetLives(int i){
        PlayerPrefs.SetInt ("Lives", i);
    }

    public int GetLives(){
        return PlayerPrefs.GetInt ("Lives", 0);
    }
}
