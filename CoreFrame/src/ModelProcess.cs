using System.IO;

namespace CoreFrame
{
    /// <summary>
    /// Maps BIOS model names to the model codes that the lists are named by.
    /// </summary>
    public class ModelProcess
    {
        /// <summary>
        /// The model code of the given list type for a BIOS model name, from ModelCodes.txt, which
        /// ships inside this assembly with one "type BIOS-model-name code" line per name. Null for
        /// a model the suite doesn't serve.
        /// </summary>
        public static string M_Code(string type, string biosModelName)
        {
            using (StreamReader reader = new StreamReader(typeof(ModelProcess).Assembly.GetManifestResourceStream("CoreFrame.ModelCodes.txt")))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] field = line.Split(' ');
                    if (field.Length == 3 && field[0] == type && field[1] == biosModelName)
                    {
                        return field[2];
                    }
                }
            }
            return null;
        }
    }
}
