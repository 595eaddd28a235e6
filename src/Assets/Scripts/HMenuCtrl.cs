using UnityEngine;

public class HMenuCtrl : MonoBehaviour {

}
