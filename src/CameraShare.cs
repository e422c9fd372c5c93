/*
 * Captures one frame from m_camera as a Texture2D. GetpixelsScreen points the camera at a new
 * screen-sized RenderTexture and sets a capture flag. The next OnPostRender reads the pixels,
 * detaches the target texture, passes the texture to the stored callback and clears the flag.
 */
using UnityEngine;
using System;

public class CameraShare : MonoBehaviour 
{
	[SerializeField]
	private Camera m_camera;  
	private RenderTexture m_render;  
	private Action<Texture2D> m_callback;
	private Action m_animCallback;
	bool m_capture;

	public RenderTexture Render {
		get	{ return m_render; }
	} 

	public void CameraRenderTexture (Action<RenderTexture> callback)
	{
		m_render = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
		m_render.dimension = UnityEngine.Rendering.TextureDimension.Tex2D;
		m_camera.targetTexture = m_render;
		callback(m_render);
	}

	public void GetpixelsScreen(Action<Texture2D> callback)
	{
		CameraRenderTexture ((result)=>
			{
				m_capture = true;
				m_callback = callback;
			});
	}

	void OnPostRender () 
	{    
		if(m_capture)
		{
			Texture2D texture = new Texture2D(m_render.width, m_render.height); 
			texture.ReadPixels(m_camera.pixelRect, 0, 0);
			texture.Apply();
			m_camera.targetTexture = null;
			if(m_callback!=null)
				m_callback(texture);

			m_capture = false;
		}
	}

}
