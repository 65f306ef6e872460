/*
 * Builds an empty set of five report tables, each added to Tables as soon as it is created, so
 * Tables holds them in constructor order. The first table takes the filter model and DadosGerais
 * takes the general data. The last three share the ResumoVeiVendidosFIRelTotalModel columns.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data set of the F&amp;I sold-vehicles summary report (RelatorioResumoVeiVendidosFIModulo): one table per
    /// block of the report, each with the columns of the model it is filled from.
    /// </summary>
    public class ResumoVeiVendidosFIDS : DataSet
    {
        public TabelaRelatorio<ResumoVeiVendidosFIFiltrosResponseModel> ResumoVeiVendidosFI { get; }
        public TabelaRelatorio<ResumoVeiVendidosFIDadosRelModel> DadosGerais { get; }
        /// <summary>
        /// TotalizacaoNovo, TotalizacaoUsado and ListaResumo have identical columns and differ only
        /// by table name. The table a caller adds rows to is what places them in one block or
        /// another.
        /// </summary>
        public TabelaRelatorio<ResumoVeiVendidosFIRelTotalModel> TotalizacaoNovo { get; }
        public TabelaRelatorio<ResumoVeiVendidosFIRelTotalModel> TotalizacaoUsado { get; }
        public TabelaRelatorio<ResumoVeiVendidosFIRelTotalModel> ListaResumo { get; }

        public ResumoVeiVendidosFIDS()
        {
            DataSetName = "ResumoVeiVendidosFIDS";
            ResumoVeiVendidosFI = new TabelaRelatorio<ResumoVeiVendidosFIFiltrosResponseModel>("ResumoVeiVendidosFI");
            Tables.Add(ResumoVeiVendidosFI);
            DadosGerais = new TabelaRelatorio<ResumoVeiVendidosFIDadosRelModel>("DadosGerais");
            Tables.Add(DadosGerais);
            TotalizacaoNovo = new TabelaRelatorio<ResumoVeiVendidosFIRelTotalModel>("TotalizacaoNovo");
            Tables.Add(TotalizacaoNovo);
            TotalizacaoUsado = new TabelaRelatorio<ResumoVeiVendidosFIRelTotalModel>("TotalizacaoUsado");
            Tables.Add(TotalizacaoUsado);
            ListaResumo = new TabelaRelatorio<ResumoVeiVendidosFIRelTotalModel>("ListaResumo");
            // Tables.Add rejects a repeated table name, so these five names must all differ.
            Tables.Add(ListaResumo);
        }
    }
}
