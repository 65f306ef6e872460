/*
 * ScriptsModel is filled only through its constructor, where forcarMaiusculas defaults to true and
 * the other optional texts to empty strings; the tag argument becomes RegistrarTag. ScriptIntModel
 * and ScriptTriggersModel are single-value result shapes.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ScriptsModel
    {
        public string Script { get; set; }
        public string Select { get; set; }
        public string Auxiliar { get; set; }
        public string Exclusivo { get; set; }
        public bool ForcarMaiusculas { get; set; }
        public string RegistrarTag { get; set; }

        public ScriptsModel(string script, string select, string exclusivo = "", string auxiliar = "", bool forcarMaiusculas = true, string tag = "")
        {
            Script = script;
            Select = select;
            Exclusivo = exclusivo;
            Auxiliar = auxiliar;
            ForcarMaiusculas = forcarMaiusculas;
            RegistrarTag = tag;
        }
    }
    public class ScriptIntModel
    {
        public int C { get; set; }
    }
    public class ScriptTriggersModel
    {
        public string Sql { get; set; }
    }
}
