/*
 * Collects meshes with their materials during the frame. Flush draws them in order and then
 * empties both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class RenderQueue
{
	public List<Mesh> m_meshes = new List<Mesh>();
	public List<Material> m_materials = new List<Material>();

	public void AddMeshQle(Mesh mesh, Material material)
	{
		m_meshes.Add(mesh);
		m_materials.Add(material);
	}

	public void Flush()
	{
		for (int i = 0; i < m_meshes.Count; i++)
			G.graphicsDevice.DrawMesh(m_meshes[i], m_materials[i]);
		m_meshes.Clear();
		m_materials.Clear();
	}
}
