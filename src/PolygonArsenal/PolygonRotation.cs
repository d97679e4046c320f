/*
 * Spins its transform each frame by rotateVector degrees per second on each axis, in local or
 * world space as rotateSpace selects.
 */
using UnityEngine;

namespace PolygonArsenal
{
	public class PolygonRotation : MonoBehaviour
	{

		public enum spaceEnum { Local, World };
		public spaceEnum rotateSpace;

		[Header("Rotate axises by degrees per second")]
		public Vector3 rotateVector = Vector3.zero;

		void Start()
		{

		}

		void Update()
		{

			if (rotateSpace == spaceEnum.Local)
			{

				// Scaling by deltaTime keeps the rotation speed the same at any frame rate.
				transform.Rotate(rotateVector * Time.deltaTime);

			}

			if (rotateSpace == spaceEnum.World)
			{

				transform.Rotate(rotateVector * Time.deltaTime, Space.World);

			}



		}

	}

}
