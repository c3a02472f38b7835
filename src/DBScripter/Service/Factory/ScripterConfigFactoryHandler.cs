using System;
using DBScripter.Domain;

namespace DBScripter.Service.Factory
{
    /// <summary>
    /// Reads the positional arguments: server, login, password, database, output folder, then an
    /// optional sixth of type letters (a, f, s, t, v in any case and order); without it, All.
    /// </summary>
    public class ScripterConfigFactoryHandler : IFactoryHandler<string[], ScripterConfig>
    {
        public ScripterConfig Create(string[] input)
        {
            if (input.Length < 5)
            {
                throw new ArgumentException("Expected <server> <login> <password> <database> <output folder> [a][f][s][t][v].");
            }
            return new ScripterConfig
            {
                Server = input[0],
                Login = input[1],
                Password = input[2],
                Database = input[3],
                OutputFolder = input[4],
                ExportObjects = input.Length < 6 ? ExportObjectFlag.All : ToFlags(input[5])
            };
        }

        private static ExportObjectFlag ToFlags(string letters)
        {
            var flags = ExportObjectFlag.None;
            foreach (var letter in letters.ToUpper())
            {
                switch (letter)
                {
                    case 'A': flags |= ExportObjectFlag.UserDefinedAggregate; break;
                    case 'F': flags |= ExportObjectFlag.UserDefinedFunction; break;
                    case 'S': flags |= ExportObjectFlag.StoredProcedure; break;
                    case 'T': flags |= ExportObjectFlag.Table; break;
                    case 'V': flags |= ExportObjectFlag.View; break;
                }
            }
            return flags;
        }
    }
}
