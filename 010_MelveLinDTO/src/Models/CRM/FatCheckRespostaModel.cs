namespace MelveLin.DTO.Models.CRM
{
    public class FatCheckRespostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Veiculo { get; set; }
        public int Usuario { get; set; }
        public DateTime DtaResposta { get; set; }
        public long Resposta { get; set; }
        public string Questionario { get; set; }
    }
}
