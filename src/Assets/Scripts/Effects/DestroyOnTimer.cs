/*
 * Destroys its own GameObject Timer seconds after each enable, scheduled by name through Invoke.
 */
using UnityEngine;

public class DestroyOnTimer : MonoBehaviour {
    public float Timer = 2f;
    
    void OnEnable()
    {
        Invoke("DestroyObject", Timer);
    }

    void DestroyObject()
    {
        Destroy(gameObject);
    }
}
