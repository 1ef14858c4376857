// Stand-in for Unity's cinematic image effects (not the effects; there is no renderer): the five
// camera components as plain components, with the lens aberrations' chromatic aberration amount.
using UnityEngine;

namespace UnityStandardAssets.CinematicEffects
{
	public class Bloom : MonoBehaviour { }
	public class AmbientOcclusion : MonoBehaviour { }
	public class TonemappingColorGrading : MonoBehaviour { }
	public class AntiAliasing : MonoBehaviour { }

	public class LensAberrations : MonoBehaviour
	{
		[System.Serializable]
		public class ChromaticAberrationSettings
		{
			public float amount;
		}

		public ChromaticAberrationSettings chromaticAberration = new ChromaticAberrationSettings();
	}
}
