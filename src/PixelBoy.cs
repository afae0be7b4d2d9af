/*
 * Pixelates the camera image by copying each frame into a small point-filtered texture w pixels
 * wide, then stretching it back to the screen.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/PixelBoy")]
public class PixelBoy : MonoBehaviour {
	public int w = 720;
	int h;

	protected void Start ()
	{
		if(!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}
	}

	void Update () {
		float aspect = (float)Camera.main.pixelHeight / (float)Camera.main.pixelWidth;
		// The height keeps the main camera's aspect: w = 720 on a 1920×1080 view gives 720 ×
		// 0.5625 = 405.
		h = Mathf.RoundToInt(w * aspect);
	}

	// Called by the camera to apply the image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		source.filterMode = FilterMode.Point;
        RenderTexture buffer = RenderTexture.GetTemporary(w, h, -1);
        buffer.filterMode = FilterMode.Point;
        Graphics.Blit(source, buffer);
        Graphics.Blit(buffer, destination);
        RenderTexture.ReleaseTemporary (buffer);
	}
}
