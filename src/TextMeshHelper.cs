using System.Text;

/// <summary>
/// Text helpers for TextMesh labels.
/// </summary>
public static class TextMeshHelper
{
    /// <summary>
    /// Wraps text to lines of at most lineLength characters: at spaces where there are any, inside
    /// longer words (and CJK text) where not. The marker [L] forces a line break.
    /// </summary>
    public static string WarpWord(string text, int lineLength)
    {
        StringBuilder result = new StringBuilder();
        string[] paragraphs = Dalvitix2DUtility.ReplaceSpecialWord(text).Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None);
        for (int p = 0; p < paragraphs.Length; p++)
        {
            if (p > 0)
            {
                result.Append('\n');
            }
            string line = string.Empty;
            foreach (string word in paragraphs[p].Split(' '))
            {
                string rest = word;
                if (line.Length > 0 && line.Length + 1 + rest.Length <= lineLength)
                {
                    line += " " + rest;
                    continue;
                }
                if (line.Length > 0)
                {
                    result.Append(line).Append('\n');
                }
                while (rest.Length > lineLength)
                {
                    result.Append(rest.Substring(0, lineLength)).Append('\n');
                    rest = rest.Substring(lineLength);
                }
                line = rest;
            }
            result.Append(line);
        }
        return result.ToString();
    }
}
