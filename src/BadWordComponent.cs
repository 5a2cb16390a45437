using System;
using System.IO;
using System.Linq;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// The word filter for names the user chooses, over the banned words in BadWords.txt (one a line).
    /// </summary>
    public class BadWordComponent : GameFrameworkComponent
    {
        private string[] m_Words = new string[0];

        protected override void Awake()
        {
            base.Awake();
            m_Words = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "BadWords.txt")).Select(word => word.Trim()).Where(word => word.Length > 0).ToArray();
        }

        public bool HasBad(string text)
        {
            return !string.IsNullOrEmpty(text) && m_Words.Any(word => text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
