/*
 * Stretches this object's LineRenderer from its own position to EndPoint, redrawing every frame so
 * the line follows both ends as they move.
 */
using UnityEngine; 
 
public class LaserLineRenderer : MonoBehaviour { 
   
  public Transform EndPoint; 
  private LineRenderer lr;

  public LineRenderer Lr {
    get { return lr; }
  }

  void Awake () { 
    lr = GetComponent<LineRenderer>();
  } 
   
  void Start () { 
    DrawLaser(); 
  } 
   
  void Update () { 
    DrawLaser(); 
  } 

  void DrawLaser () { 
    lr.SetPosition(0, transform.position); 
    lr.SetPosition(1, EndPoint.position); 
  }
}
