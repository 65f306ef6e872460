using System;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Fiscal movement of a customer (history screen): the invoices found and the five summary rows
    /// (Veículos, Peças, Serviços, TOTAL, ENTRADAS) built from them.
    /// </summary>
    public class ResultMostraMovFiscal
    {
        public List<MovimentaoFiscal> MovimentacoesFicais { get; set; }
        public List<TipoVenda> TiposVendas { get; set; }
    }

    /// <summary>
    /// One FAT_MOVIMENTO_CAPA row of the customer's fiscal movement, totals net of discounts.
    /// </summary>
    public class MovimentaoFiscal
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public double? TotMercadoria { get; set; }
        public double? TotServicos { get; set; }
        public DateTime? DtaEntradaSaida { get; set; }
        public double? TotNotaFiscal { get; set; }
        public string Nome { get; set; }
        public string TipoTransacao { get; set; }
        public double? TotCustoMedio { get; set; }
        public int Contador { get; set; }
        /// <summary>TT.TIPO: 'S' output, 'E' input.</summary>
        public string Tipo { get; set; }
        public double? Diferenca { get; set; }
        /// <summary>Invoice number found in FAT_MOVIMENTO_VEICULO (vehicle invoice), or null.</summary>
        public long? TipoNota { get; set; }
    }

    /// <summary>
    /// A summary row of the fiscal movement by kind of sale.
    /// </summary>
    public class TipoVenda
    {
        public string TipoDeVenda { get; set; }
        public double Compras { get; set; }
        public double Custo { get; set; }
        public double? LucroBruto { get; set; }
    }
}
