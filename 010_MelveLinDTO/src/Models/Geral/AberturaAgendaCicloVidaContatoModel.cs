namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// The row CicloVidaModulo.AberturaAgendaCicloVida reads to open a schedule for a reminder contact: the
    /// customer, the vehicle record, the contact, its check-in and the text of its type 2 request.
    /// </summary>
    public class AberturaAgendaCicloVidaContatoModel
    {
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public string MunicipioEntrega { get; set; }
        public string BairroEntrega { get; set; }
        public string LogradouroEntrega { get; set; }
        public string UfEntrega { get; set; }
        public string Chassi { get; set; }
        public string Cor { get; set; }
        public string Modelo { get; set; }
        public int? AnoModelo { get; set; }
        public string Placa { get; set; }
        public int? KmAtual { get; set; }
        public long Contato { get; set; }
        public long CicloVidaContatoId { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? CodigoCheckin { get; set; }
        public string Solicitacao { get; set; }
    }
}
