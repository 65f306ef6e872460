namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The questionnaire row a template creates in CAC_QUESTIONARIO. Questionario is -1 until the
    /// row is found by description or inserted; the flags are "S"/"N" and Origem "V" (sales).
    /// </summary>
    public class CacQuestionario
    {
        public int Empresa { get; set; }
        public long Questionario { get; set; }
        public string DesQuestionario { get; set; }
        public string Ativo { get; set; }
        public string Origem { get; set; }
        public string MostraEIS { get; set; }
        public string FecharContatoPesquisa { get; set; }
        public string CampoObrigatorio { get; set; }
        public string AtualizaNroOS { get; set; }
        public int? ScriptIni { get; set; }
        public int? ScriptFim { get; set; }

        public CacQuestionario() { }

        public CacQuestionario(int empresa, long questionario, string desQuestionario, string ativo, string origem, string mostraEIS,
            string fecharContatoPesquisa, string campoObrigatorio, string atualizaNroOS, int? scriptIni, int? scriptFim)
        {
            Empresa = empresa;
            Questionario = questionario;
            DesQuestionario = desQuestionario;
            Ativo = ativo;
            Origem = origem;
            MostraEIS = mostraEIS;
            FecharContatoPesquisa = fecharContatoPesquisa;
            CampoObrigatorio = campoObrigatorio;
            AtualizaNroOS = atualizaNroOS;
            ScriptIni = scriptIni;
            ScriptFim = scriptFim;
        }
    }
}
