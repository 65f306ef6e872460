namespace MelveLin.DTO.Models.CRM
{
    public class CacRespostaQuestModel
    {
        public long? Resposta { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Veiculo { get; set; }
        public int Usuario { get; set; }
        public DateTime? Data { get; set; }
        public int? Motivo { get; set; }
        public long? Questionario { get; set; }
        public List<CacRespostaQuestItemModel> Itens { get; set; }
    }

    /// <summary>
    /// One answered question: the choice given or, for a question of several choices, all of them.
    /// </summary>
    public class CacRespostaQuestItemModel
    {
        public int Empresa { get; set; }
        public long? Resposta { get; set; }
        public long Questao { get; set; }
        public int? Escolha { get; set; }
        public int[] MultiplaEscolha { get; set; }
    }
}
