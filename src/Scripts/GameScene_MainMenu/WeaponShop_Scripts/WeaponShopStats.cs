/*
 * Shows a weapon's damage, rate of fire and accuracy on three NGUI sliders, which the unlock menu
 * fills and toggles.
 */
using UnityEngine;

public class WeaponShopStats : MonoBehaviour {

    public UISlider DamageMesh;
    public UISlider ROFMesh;
    public UISlider AccuracyMesh;

    private float damageStartScale;
    private float rofStartScale;
    private float accuracyStartScale;

	void Start () 
    {    
	}

    /// <summary>
    /// Stats arrive on a 0 to 100 scale and are divided by 100 for the slider: damage 75 sets
    /// sliderValue 0.75.
    /// </summary>
    public void AdjustStats(float damage, float rateOfFire, float accuracy)
    {
        float adjustedDamage = damage / 100;
        float adjustedRof = rateOfFire / 100;
        float adjustedAcc = accuracy / 100;

        DamageMesh.sliderValue = adjustedDamage;
        ROFMesh.sliderValue = adjustedRof;
        AccuracyMesh.sliderValue = adjustedAcc;
    }

    /// <summary>
    /// Toggles the slider components only, not their GameObjects.
    /// </summary>
    public void EnableStats()
    {
        DamageMesh.enabled = true;
        ROFMesh.enabled = true;
        AccuracyMesh.enabled = true;
    }

    public void DisableStats()
    {
        DamageMesh.enabled = false;
        ROFMesh.enabled = false;
        AccuracyMesh.enabled = false;
    }
}
