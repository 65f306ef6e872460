namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// An open sales contact (CAC_CONTATO) of a client, with its survey and first proposal.
    /// </summary>
    public class ConsultaAtendimentoExistenteFAA
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public long Contato { get; set; }
        public string Chassi { get; set; }
        public string Origem { get; set; }
        public string PosVenda { get; set; }
        public int? Questionario { get; set; }
        public string NovoUsado { get; set; }
        public string Nome { get; set; }
        public int? Proposta { get; set; }
    }
}
