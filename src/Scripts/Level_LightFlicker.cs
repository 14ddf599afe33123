/*
 * Flickers a light by repeatedly picking a random target intensity between minIntensity and
 * maxIntensity and a random duration up to rateRandom seconds. It blends toward that target until
 * the timer runs out.
 */
using UnityEngine; 
 
public class Level_LightFlicker : MonoBehaviour { 
 
  public Light light;
  public float rateRandom = 0.3f;
  public float maxIntensity = 10.0f;
  public float minIntensity;

  private float m_targetIntensity; 
  private float m_flickerTime; 
  private float m_flickerTimer;
  
  void Awake () { 
   
  } 
   
  void Start () { 
    m_targetIntensity = Random.Range(minIntensity, maxIntensity); 
    light.intensity = m_targetIntensity; 
    m_flickerTime = (Random.value * rateRandom); 
    m_flickerTimer = m_flickerTime; 
  } 
   
  void Update () { 
    if (m_flickerTimer <= 0) { 
      m_targetIntensity = Random.Range(minIntensity, maxIntensity); 
      m_flickerTime = (Random.value * rateRandom); 
      m_flickerTimer = m_flickerTime; 
    } 
     
    // The blend factor grows as the timer runs down. Example: 0.1 left of 0.2 gives 0.5, taken
    // from the current intensity each frame.
    light.intensity = Mathf.Lerp(light.intensity, m_targetIntensity, 1 - (m_flickerTimer / m_flickerTime)); 
    m_flickerTimer -= Time.deltaTime; 
  } 
}
