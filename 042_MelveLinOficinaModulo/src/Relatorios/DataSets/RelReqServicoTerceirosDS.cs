using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data set of the RelReqServicoTerceiros report (RelatorioReqServicoTerceirosModulo): tables DadosRequisicao, each with the columns of
    /// the model it is filled from.
    /// </summary>
    public class RelReqServicoTerceirosDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.OrdemServico.DadosImpressaoModel> DadosRequisicao { get; }

        public RelReqServicoTerceirosDS()
        {
            DataSetName = "RelReqServicoTerceirosDS";
            DadosRequisicao = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.OrdemServico.DadosImpressaoModel>("DadosRequisicao");
            Tables.Add(DadosRequisicao);
        }
    }
}
