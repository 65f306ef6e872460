/*
 * Holds one row keyed by Empresa and the long Questionario; each single-character flag is a char?
 * and each optional code an int? or long?, so all of them read null on a fresh instance.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacQuestionarioModel
    {
        public int Empresa { get; set; }
        public long Questionario { get; set; }
        public string DesQuestionario { get; set; }
        public char? Ativo { get; set; }
        public int? CodigoH3S { get; set; }
        public char? Origem { get; set; }
        public char? MostraEIS { get; set; }
        public string TituloEIS { get; set; }
        public char? FecharContatoPesquisa { get; set; }
        public char? CampoObrigatorio { get; set; }
        public char? AtualizaNroOS { get; set; }
        public long? CodigoMyLorneren { get; set; }
        public int? PSI { get; set; }
        public int? ScriptIni { get; set; }
        public int? ScriptFim { get; set; }
    }
}
