/*
 * Builds the shared game objects once in Start. Each frame, Update copies Unity's time and then
 * advances input, audio loads, the current scene and the menus. OnPostRender draws the scene and
 * menus, flushes the queued meshes and draws the border.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
	public InputManager m_inputManager;

	public void Start()
	{
		G.game = new Game();
		G.graphicsDevice = new GraphicsDevice();
		G.Render = new RenderQueue();
		G.audioLoader = new AudioLoader();
		new GameObject("Audio");
		G.imageRender = new Material(G.game.GetShader(SHADER.OPAQUE));
		G.imageBorder = new Material(G.game.GetShader(SHADER.OPAQUE));
		m_inputManager = new InputManager();
		Asset texts = G.OpenAsset("texts.pak");
		Localization.Init(texts);
		// Close drops the pack's bytes, so Localization.Init must read all it needs before this.
		texts.Close();
		G.game.m_font.Init();
	}

	public void Update()
	{
		G.game.m_time = Time.time;
		G.game.m_deltaTime = Time.deltaTime;
		m_inputManager.Update();
		G.audioLoader.Update();
		Scene scene = G.game.GetScene();
		if (scene != null)
			scene.Update();
		G.game.menuDialog.Update();
		G.game.menuInGame.Update();
		G.game.menuYesNo.Update();
	}

	public void OnPostRender()
	{
		Scene scene = G.game.GetScene();
		if (scene != null)
			scene.Render();
		G.game.menuDialog.Render();
		G.game.menuInGame.Render();
		G.game.menuYesNo.Render();
		G.Render.Flush();
		G.graphicsDevice.DrawBorder();
	}
}
