using UnityEngine;

public class DontDestroy : MonoBehaviour {

    // Boot Up: Called on GameController Prefab
    // -----------------------------
    void Awake(){

        // Keeps this object and its children alive across scene loads.
        DontDestroyOnLoad(gameObject);

    }
    // -----------------------------

}
