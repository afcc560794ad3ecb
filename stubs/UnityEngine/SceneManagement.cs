// Stand-in for UnityEngine.SceneManagement: a load happens at the end of the frame; the host's
// builder for the build index makes the scene (Engine.Scenes).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>How long an asynchronous load takes, in real seconds, as a heavy scene would.</summary>
        public static float asyncLoadSeconds = 1;

        static readonly List<(int index, AsyncOperation operation, float remaining)> pending = new List<(int, AsyncOperation, float)>();

        public static void LoadScene(int sceneBuildIndex) => pending.Add((sceneBuildIndex, new AsyncOperation(), 0));

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var operation = new AsyncOperation();
            pending.Add((sceneBuildIndex, operation, asyncLoadSeconds));
            return operation;
        }

        internal static void Reset() => pending.Clear();

        internal static void Step()
        {
            for (int i = 0; i < pending.Count; i++)
            {
                var (index, operation, remaining) = pending[i];
                if (remaining > 0)
                {
                    pending[i] = (index, operation, remaining - Time.unscaledDeltaTime);
                    continue;
                }
                pending.Clear();
                Engine.LoadScene(index);
                operation.isDone = true;
                return;
            }
        }
    }
}
