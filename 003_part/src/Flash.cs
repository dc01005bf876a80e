using UnityEngine;


public partial class Flash: MonoBehaviour {
}
