using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    /// <summary>
    /// Data set of the warranty parts report (RelatorioConPecasGarantiaRennotiaModulo): tables
    /// DadosCabecalho and ConPecasGarantiaRENNOTIA, each with the columns of the model it is filled from.
    /// </summary>
    public class ConPecasGarantiaMBBDS : DataSet
    {
        public TabelaRelatorio<RelatorioConPecasGarantiaCabecalho> DadosCabecalho { get; }
        public TabelaRelatorio<ResultConPecasGarantia> ConPecasGarantiaRENNOTIA { get; }

        public ConPecasGarantiaMBBDS()
        {
            DataSetName = "ConPecasGarantiaMBBDS";
            DadosCabecalho = new TabelaRelatorio<RelatorioConPecasGarantiaCabecalho>("DadosCabecalho");
            Tables.Add(DadosCabecalho);
            ConPecasGarantiaRENNOTIA = new TabelaRelatorio<ResultConPecasGarantia>("ConPecasGarantiaRENNOTIA");
            Tables.Add(ConPecasGarantiaRENNOTIA);
        }
    }
}
