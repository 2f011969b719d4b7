/*
 * Scene component with no fields or methods of its own.
 */
using UnityEngine;


public class Scene_End : MonoBehaviour {


}
