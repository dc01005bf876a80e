using UnityEngine;

[System.Serializable]
public partial class AudioSwitch : MonoBehaviour {
}
