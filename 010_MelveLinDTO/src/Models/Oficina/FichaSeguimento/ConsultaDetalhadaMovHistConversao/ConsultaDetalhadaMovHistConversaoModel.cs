/*
 * Data holders for a detailed query. The header type has a NumeroNotaFiscal number, a
 * SerieNotaFiscal string, a required DtaEntradaEmissao, and an optional NroOs with its own
 * optional date. The service and part row types keep Quantidade as a double and money values as
 * decimal. Each row also carries a running figure (TotalServicos or TotalPecas), and nothing here
 * computes that figure.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaMovHistConversao
{
    public class DadosFichaConversaoModel
    {
        #region * Propriedades *
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public DateTime DtaEntradaEmissao { get; set; }
        public int? NroOs { get; set; }
        public DateTime? DtaEntradaAberturaOs { get; set; }
        #endregion
    }

    /// <summary>
    /// Other namespaces also declare a class named DadosServicoModel, each with different
    /// properties, so the using directive in the calling code decides which shape is bound.
    /// </summary>
    public class DadosServicoModel
    {
        #region * Propriedades *
        public int Lanc { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public double Quantidade { get; set; }
        public decimal ValTotal { get; set; }
        public decimal TotalServicos { get; set; }
        #endregion
    }

    public class DadosPecaModel
    {
        #region * Propriedades *
        public int Lanc { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public double Quantidade { get; set; }
        public decimal ValTotal { get; set; }
        public decimal TotalPecas { get; set; }
        #endregion
    }
}
