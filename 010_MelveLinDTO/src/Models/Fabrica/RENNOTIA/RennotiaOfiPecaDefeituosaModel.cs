/*
 * Holds a defective-part record under warranty. It has the warranty request and work-order
 * numbers, the item, quantity, tax and ICMS withheld values. It also has defect and description,
 * the dates, and the key made of company, dealer, contact, request number and item.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaOfiPecaDefeituosaModel
    {
        public string NroSg { get; set; }
        public int NroOs { get; set; }
        public string Fornecedor { get; set; }
        public DateTime? DtaVenda { get; set; }
        public int Empresa { get; set; }
        public int ItemEstoque { get; set; }
        public int? CodigoTributacao { get; set; }
        /// <summary>
        /// Quantity, PrcUnitario and ValIpi are int, while the ICMS withheld values are decimal, so
        /// unit price and IPI carry no fractional part.
        /// </summary>
        public int Quantidade { get; set; }
        public int? ValIpi { get; set; }
        public string Conjunto { get; set; }
        public string MensagemConjunto { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Situacao is a single char, so its unset value is '\0'.
        /// </summary>
        public char Situacao { get; set; }
        public long Contato { get; set; }
        public int PrcUnitario { get; set; }
        public string ContatoNotaRec { get; set; }
        public string ContatoNotaRem { get; set; }
        public string Defeito { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// DtaCertificadoGar is non-nullable and reads as DateTime.MinValue when not set, unlike
        /// the nullable DtaVenda.
        /// </summary>
        public DateTime DtaCertificadoGar { get; set; }
        public string ItemEstoquePub { get; set; }
        public string SituacaoEnvio { get; set; }
        public string SomaIcmsRetido { get; set; }
        public string TipoGarantia { get; set; }
        public decimal ValBaseIcmsRetido { get; set; }
        public decimal ValIcmsRetido { get; set; }
    }
}
