// Stands in for TriLib's model loader (AssetLoader, AssetLoaderOptions). OBJ files are read for
// real (v, vt and f lines, faces fanned into triangles, x mirrored as Unity imports OBJ) into one
// Mesh on a new GameObject with a MeshFilter and a MeshRenderer. Other formats give an empty
// stand-in GameObject, logged. PolyToolkit's PolyApi.Import reads OBJ through ReadObj too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace TriLib
{
    public class AssetLoaderOptions : ScriptableObject
    {
        public bool AutoPlayAnimations;
    }

    public class AssetLoader : IDisposable
    {
        /// <summary>
        /// The options argument is never read here, unlike TriLib, which applies its settings
        /// (AutoPlayAnimations among them) to the load.
        /// </summary>
        public GameObject LoadFromFile(string filename, AssetLoaderOptions options = null)
        {
            if (Path.GetExtension(filename).ToLowerInvariant() == ".obj") return ReadObj(filename);
            Debug.LogWarning("TriLib stand-in: only OBJ is read, an empty object stands for " + filename);
            return new GameObject(Path.GetFileNameWithoutExtension(filename));
        }

        public void Dispose() { }

        public static GameObject ReadObj(string filename)
        {
            var v = new List<Vector3>();
            var vt = new List<Vector2>();
            var verts = new List<Vector3>();
            var uvs = new List<Vector2>();
            var tris = new List<int>();
            var seen = new Dictionary<(int, int), int>();
            foreach (string line in File.ReadLines(filename))
            {
                string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 0) continue;
                if (p[0] == "v") v.Add(new Vector3(-F(p[1]), F(p[2]), F(p[3])));
                else if (p[0] == "vt") vt.Add(new Vector2(F(p[1]), F(p[2])));
                else if (p[0] == "f")
                {
                    var face = new int[p.Length - 1];
                    for (int i = 0; i < face.Length; i++)
                    {
                        string[] s = p[i + 1].Split('/');
                        var key = (Index(s[0], v.Count), s.Length > 1 && s[1] != "" ? Index(s[1], vt.Count) : -1);
                        if (!seen.TryGetValue(key, out face[i]))
                        {
                            seen[key] = face[i] = verts.Count;
                            verts.Add(v[key.Item1]);
                            uvs.Add(key.Item2 >= 0 ? vt[key.Item2] : Vector2.zero);
                        }
                    }
                    for (int i = 1; i + 1 < face.Length; i++)
                    {
                        tris.Add(face[0]); tris.Add(face[i + 1]); tris.Add(face[i]); // mirrored: winding reversed
                    }
                }
            }
            var mesh = new Mesh();
            mesh.name = Path.GetFileNameWithoutExtension(filename);
            mesh.vertices = verts.ToArray();
            mesh.uv = uvs.ToArray();
            mesh.triangles = tris.ToArray();
            // Normals are always recalculated because vn lines are skipped, whereas TriLib keeps
            // the normals the file itself holds.
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            var go = new GameObject(mesh.name);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            // A plain Standard material, unlike TriLib, which builds materials and textures from
            // the model (for OBJ, from its MTL file).
            go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            return go;
        }

        private static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        private static int Index(string s, int count) { int i = int.Parse(s, CultureInfo.InvariantCulture); return i < 0 ? count + i : i - 1; }
    }
}
