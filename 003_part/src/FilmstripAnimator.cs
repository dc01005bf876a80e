using UnityEngine;


public partial class FilmstripAnimator: MonoBehaviour {
}
