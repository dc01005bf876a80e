/*
 * Empty marker: LSScrollMenu lays out each child of its pivot that carries it.
 */
using UnityEngine;

public class LSScrollMenuItem : MonoBehaviour
{
}
