namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// A question row of CAC_QUESTAO (TipoQuestao "U" one choice, "D" descriptive). Questao is
    /// -1 until the row is found or inserted.
    /// </summary>
    public class CacQuestao
    {
        public int Empresa { get; set; }
        public long Questao { get; set; }
        public string DesQuestao { get; set; }
        public string TipoQuestao { get; set; }

        public CacQuestao() { }

        public CacQuestao(int empresa, long questao, string desQuestao, string tipoQuestao)
        {
            Empresa = empresa;
            Questao = questao;
            DesQuestao = desQuestao;
            TipoQuestao = tipoQuestao;
        }
    }
}
