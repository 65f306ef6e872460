using System.Data;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Fabrica.VW.Modulo
{
    /// <summary>
    /// Data set of the PPA report (RelManutencaoPpaModulo): table DadosTabela, with the columns of
    /// ImpressaoVwbPpaModel.
    /// </summary>
    public class RelManutencaoPpaDS : DataSet
    {
        public TabelaRelatorio<ImpressaoVwbPpaModel> DadosTabela { get; }

        public RelManutencaoPpaDS()
        {
            DataSetName = "RelManutencaoPpaDS";
            DadosTabela = new TabelaRelatorio<ImpressaoVwbPpaModel>("DadosTabela");
            Tables.Add(DadosTabela);
        }
    }
}
