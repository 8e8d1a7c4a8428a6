using UnityEngine;

/// <summary>
/// Multiplies the particle tint alpha by the panel alpha so the particles fade together with the
/// NGUI panel.
/// </summary>
public class syncParticleSizeWithScale : MonoBehaviour {

	public UIPanel targetPanel;
	public ParticleSystem particle;
	private float baseAlpha = 1f;

	// Use this for initialization
	void Start () {
		Color aux = particle.renderer.material.GetColor("_TintColor");
		// The material's alpha at start is the upper bound; panel alpha 0.5 with base 0.8 gives
		// 0.4.
		baseAlpha = aux.a;
	}
	
	// Update is called once per frame
	void Update () {
		Color aux = particle.renderer.material.GetColor("_TintColor");
		aux.a = targetPanel.alpha*baseAlpha;
		particle.renderer.material.SetColor("_TintColor",aux);

	}
}
