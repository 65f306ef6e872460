/*
 * Holds one row of summary counters as doubles, keyed by Empresa, Revenda and Usuario. The Cnp
 * fields are grouped by channel (Web, Tel or Campanhas), each stepping from contacts to visits to
 * sales. The CpOrigem fields count by origin, each with a matching Venda or Vendas counter.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SqlResumoModel
    {
        /// <summary>
        /// Every counter starts at zero, so a missing value cannot be told apart from a real zero.
        /// </summary>
        public double CnpIvWeb { get; set; }
        public double CnpIcWeb { get; set; }
        public double CnpVisitasWeb { get; set; }
        public double CnpVendasWeb { get; set; }
        public double CnpIvTel { get; set; }
        public double CnpIcTel { get; set; }
        public double CnpVisitasTel { get; set; }
        public double CnpVendasTel { get; set; }
        public double CnpContatosCampanhas { get; set; }
        public double CnpVisitasCampanhas { get; set; }
        public double CnpVendasCampanhas { get; set; }
        public double CpOrigemTel { get; set; }
        public double CpOrigemWeb { get; set; }
        public double CpOrigemLeadVw { get; set; }
        public double CpOrigemLeadVwVenda { get; set; }
        public double CpOrigemWebVenda { get; set; }
        public double CpOrigemTelVenda { get; set; }
        public double CpOrigemOficina { get; set; }
        public double CpOrigemOficinaVendas { get; set; }
        public double CpOrigemEspontaneo { get; set; }
        public double CpOrigemEspontaneoVendas { get; set; }
        public double CpOrigemRetorno { get; set; }
        public double CpOrigemRetornoVendas { get; set; }
        public double DriveRealizado { get; set; }
        public double DriveNaoRealizado { get; set; }
        public double DriveRealizadoVenda { get; set; }
        public double DriveNaoRealizadoVenda { get; set; }
        public int Empresa { get; set; }
        public double Nome { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// VendasShowroom and VendasTotais are set independently; no code here adds the channel
        /// counters into either one.
        /// </summary>
        public double VendasShowroom { get; set; }
        public double VendasTotais { get; set; }
        public double Vendedor { get; set; }
    }
}
