namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteAlertaModel : FatClienteAlertaBaseModel
    {
        public int Cliente { get; set; }
        public int Sequencia { get; set; }
        public DateTime DtaFim { get; set; }
        public DateTime DtaInicio { get; set; }
        public string Inativo { get; set; }
        public string Mensagem { get; set; }
    }
}
