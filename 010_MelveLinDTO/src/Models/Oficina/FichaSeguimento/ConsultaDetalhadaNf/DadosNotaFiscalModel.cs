/*
 * Data holders for a detailed NotaFiscal query. The header type holds the number, the series, a
 * Contador and three dates, of which only DtaCancelamentoNota is nullable. Three row types follow:
 * services, parts and vehicles. Each row type keeps its own Ordem and its own decimal discount.
 * Only the service rows also carry a unit value and NomeMecanico.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaNf
{
    public class DadosNotaFiscalModel
    {
        #region * Propriedades *
        public string TipoTransacao { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int Contador { get; set; }
        public DateTime DtaEntradaSaida { get; set; }
        public DateTime DtaDocumento { get; set; }
        /// <summary>
        /// The only nullable date in the header, so a missing value stays null while the other two
        /// default to DateTime.MinValue.
        /// </summary>
        public DateTime? DtaCancelamentoNota { get; set; }
        #endregion
    }

    /// <summary>
    /// Despite the shared name, this class differs from the DadosServicoModel in the
    /// ConsultaDetalhadaMovHistConversao namespace: it has Ordem, ValUnitario, ValDesconto and
    /// NomeMecanico instead of Lanc and TotalServicos.
    /// </summary>
    public class DadosServicoModel
    {
        #region * Propriedades *
        public int Ordem { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public double Quantidade { get; set; }
        public decimal ValUnitario { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal ValTotal { get; set; }
        public string NomeMecanico { get; set; }
        #endregion
    }

    public class DadosPecaModel
    {
        #region * Propriedades *
        public int Ordem { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public double Quantidade { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal ValTotal { get; set; }
        #endregion
    }

    /// <summary>
    /// Unlike the service and part rows, Quantidade here is an int and there is no ValTotal, so a
    /// fractional quantity cannot be held.
    /// </summary>
    public class ListarVeiculosModel
    {
        #region * Propriedades *
        public int Ordem { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public int Quantidade { get; set; }
        public decimal ValUnitario { get; set; }
        public decimal ValDesconto { get; set; }
        #endregion
    }
}
