using UnityEngine;

public class CreateTexture : MonoBehaviour 
{
	/// <summary>
	/// [SerializeThis] keeps this private texture in saved data.
	/// </summary>
	[SerializeThis] private Texture2D texture;
	public Texture2D referenceTexture;

	void Start()
	{
		if (LevelSerializer.IsDeserializing)
			return;
		Material material = new Material(Shader.Find("Transparent/Diffuse"));
		// 80% get a generated texture and the rest share referenceTexture.
		if (Random.value < 0.8f)
		{
			// New 2x2 texture
			texture = new Texture2D(2, 2);
			Color c1 = new Color(Random.value, Random.value, Random.value, 1);
			Color c2 = new Color(Random.value, Random.value, Random.value, 1);
			texture.SetPixel(0, 0, c1);
			texture.SetPixel(0, 1, c2);
			// Matching colours sit on the diagonal, which gives a 2x2 checker.
			texture.SetPixel(1, 1, c1);
			texture.SetPixel(1, 0, c2);
			texture.Apply();
		}
		else
		{
			// NOTE: this kind of reference can only have
			// one copy, from a scene root that always gets deserialized 
			// i.e. don't use deserializing AFTER loading
			// under normal circumstances because Resources.Load 
			// returns a different object
			texture = referenceTexture;	
		}
		material.mainTexture = texture;
		renderer.material = material;
	}

}
