/*
 * Refers to a trash container's effect, body, lid and bags.
 */
using UnityEngine;

public class IWTrashContainer : MonoBehaviour
{
	public GameObject Effect;
	public Transform Container;
	public Rigidbody ContainerLid;
	public Rigidbody[] TrashBags;
}
