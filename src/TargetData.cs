/*
 * Empty base component that popup managers accept and cast to their concrete data type.
 */
using UnityEngine;

public class TargetData : MonoBehaviour {
}
