namespace MelveLin.DTO.Models.CRM
{
    public class CacRespostaQuestModel
    {
        public string Resposta { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Veiculo { get; set; }
        public int Usuario { get; set; }
        public DateTime? Data { get; set; }
        public string Motivo { get; set; }
        public int Questionario { get; set; }
        public List<string> Itens { get; set; }
    }
}
