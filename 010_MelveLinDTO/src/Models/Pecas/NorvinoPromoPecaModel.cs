/*
 * One part entered in a promotion, placed by company, Revenda and stock item and optionally tied
 * to a service order, a request or a quote through the nullable number pairs; it records quantity,
 * discount value and percentage, status, origin, transaction, the dates of application, update and
 * sending, and the log ids of inclusion and sending.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class NorvinoPromoPecaModel
    {
        public long Id { get; set; }
        public long? Contato { get; set; }
        public int ItemEstoque { get; set; }
        public string Status { get; set; }
        public int? NroOs { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Ordem { get; set; }
        public double Quantidade { get; set; }
        public double? ValDesconto { get; set; }
        public double PerDesconto { get; set; }
        public int? NroSolicitacao { get; set; }
        public int? NroLancamentoSol { get; set; }
        public long? IdLogInclusao { get; set; }
        public int? OrdemSel { get; set; }
        public int? Sequencia { get; set; }
        public int? NroLancamentoOs { get; set; }
        public int? Origem { get; set; }
        public int? NroOrcamento { get; set; }
        public int? NroLancamentoOrc { get; set; }
        public DateTime? DtaAplicacao { get; set; }
        /// <summary>
        /// DtaAtualizacao is the only non-nullable date, so it always holds a value,
        /// DateTime.MinValue when never set, while the other two dates can be null.
        /// </summary>
        public DateTime DtaAtualizacao { get; set; }
        public DateTime? DtaEnvio { get; set; }
        public long? IdLogEnvio { get; set; }
        public string Transacao { get; set; }
        public string MapVersion { get; set; }
    }
}
