using System.Collections.Generic;
using VRWeb.Core;

namespace Nuro.VRWeb.Utils;

public class CommandlineParser : HopperManagerMonoBehaviour<CommandlineParser>
{
    /// <summary>The program's command line, handed in by the program that starts the hopper.</summary>
    public Dictionary<string, string> Parameters { get; set; }

    private void Awake() => RegisterManager();

    /// <summary>Maps each "-name" to the argument after it, "" when none follows.</summary>
    public static Dictionary<string, string> Parse(string[] args)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i].StartsWith("-"))
            {
                parameters[args[i]] = i + 1 < args.Length && !args[i + 1].StartsWith("-") ? args[++i] : "";
            }
        }
        return parameters;
    }

    public string GetArg(Dictionary<string, string> parameters, string name) => parameters.GetValueOrDefault(name);
}
