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
        public long Questionario { get; set; }
        /// <summary>
        /// The invoice the answer belongs to, when there is one (null otherwise).
        /// </summary>
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int? Contador { get; set; }
    }
}
