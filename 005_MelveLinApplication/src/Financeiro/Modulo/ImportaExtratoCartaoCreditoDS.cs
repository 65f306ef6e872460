using System.Data;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Application.Financeiro.Modulo
{
    /// <summary>
    /// Data set of the ImportacaoExtratoCartaoCredito report (RelatorioImportacaoExtratoCartaoCreditoModulo):
    /// tables DadosBasicos and ItemsRelatorio, each with the columns of the model it is filled from.
    /// </summary>
    public class ImportaExtratoCartaoCreditoDS : DataSet
    {
        public TabelaRelatorio<RelatorioDadosBasicos> DadosBasicos { get; }
        public TabelaRelatorio<RelatorioDados> ItemsRelatorio { get; }

        public ImportaExtratoCartaoCreditoDS()
        {
            DataSetName = "ImportaExtratoCartaoCreditoDS";
            DadosBasicos = new TabelaRelatorio<RelatorioDadosBasicos>("DadosBasicos");
            Tables.Add(DadosBasicos);
            ItemsRelatorio = new TabelaRelatorio<RelatorioDados>("ItemsRelatorio");
            Tables.Add(ItemsRelatorio);
        }
    }
}
