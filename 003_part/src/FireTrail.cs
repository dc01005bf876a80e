using UnityEngine;


public partial class FireTrail: MonoBehaviour {
}
