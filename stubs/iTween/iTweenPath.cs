// Stand-in for iTween's path component, not the real plug-in: a named list of nodes.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
    private static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

    public string pathName = string.Empty;
    public List<Vector3> nodes = new List<Vector3>();

    private void OnEnable()
    {
        paths[pathName] = this;
    }

    private void OnDisable()
    {
        paths.Remove(pathName);
    }

    // That path's nodes, moved by the position.
    public static Vector3[] GetPath(string requestedName, Vector3 position)
    {
        iTweenPath path;
        if (!paths.TryGetValue(requestedName, out path))
        {
            return null;
        }
        Vector3[] result = new Vector3[path.nodes.Count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = path.nodes[i] + position;
        }
        return result;
    }
}
