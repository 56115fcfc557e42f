using UnityEngine;
using static Com.BriroRex.Titan.Host.Build;

namespace Com.BriroRex.Titan.Host.Scenes
{
    /// <summary>
    /// The tutorial scene.
    /// </summary>
    public static class FtueScene
    {
        public static void Build()
        {
            Root("Main Camera", typeof(Camera)).tag = "MainCamera";
            EndScene();
        }
    }
}
