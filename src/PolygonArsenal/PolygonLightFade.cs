/*
 * Fades the Light on its object linearly from its starting intensity to zero over life seconds. It
 * then destroys the object if killAfterLife is set.
 */
using UnityEngine;

namespace PolygonArsenal
{
	public class PolygonLightFade : MonoBehaviour
	{
		Light li;
		float initIntensity;

		[Header("Seconds to dim the light")]
		public float life = 0.2f;
		public bool killAfterLife = true;

		void Start()
		{

			if (gameObject.GetComponent<Light>())
			{
				li = gameObject.GetComponent<Light>();
				initIntensity = li.intensity;
			}
			else
			{
				print("No light object found on " + gameObject.name);
			}

		}

		void Update()
		{
			if (gameObject.GetComponent<Light>())
			{
				// Each frame subtracts initIntensity * deltaTime / life. For example, intensity 2
				// and a life of 0.2 s at 60 fps drop about 0.167 per frame and reach zero after 12
				// frames.
				li.intensity = li.intensity - (initIntensity * (Time.deltaTime / life));
				if (killAfterLife && li.intensity <= 0)
				{
					Destroy(gameObject);
				}
			}
		}

	}

}
