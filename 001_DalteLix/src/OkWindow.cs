using UnityEngine;



// a simple OK exit window
public class OkWindow : MonoBehaviour {
}
