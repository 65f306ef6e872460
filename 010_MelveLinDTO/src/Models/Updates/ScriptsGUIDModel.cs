/*
 * Bundles a script with its guid and its run options. One constructor fills every property, and
 * its defaults apply to any option the caller leaves out. All setters stay public, so the values
 * can be changed after construction.
 */
using System;

namespace MelveLin.DTO.Models.Updates
{
    public class ScriptsGUIDModel
    {
        public string Script { get; set; }
        public string Guid { get; set; }
        public string Exclusivo { get; set; }
        public bool ForcarMaiusculas { get; set; }
        public bool UsarTry { get; set; }
        public string VersaoDB { get; set; }

        /// <summary>
        /// When only script and guid are given, Exclusivo is "", ForcarMaiusculas is true, UsarTry
        /// is false and VersaoDB is "&gt;=5.08".
        /// </summary>
        public ScriptsGUIDModel(string script, string guid, string exclusivo = "", bool forcarMaiusculas = true, bool usarTry = false, string versaoDB = ">=5.08")
        {
            Script = script;
            Guid = guid;
            Exclusivo = exclusivo;
            ForcarMaiusculas = forcarMaiusculas;
            UsarTry = usarTry;
            VersaoDB = versaoDB;
        }
    }
}
