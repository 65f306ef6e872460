using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data set of the revalidation parameters report (RelatorioVeiRevalidacaoModulo): the header
    /// table Cabecalho and the revalidation rows ListaRevalidacao.
    /// </summary>
    public class VeiRevalidacaoDS : DataSet
    {
        public TabelaRelatorio<CabecalhoRelatorioRevalidacao> Cabecalho { get; }
        public TabelaRelatorio<ToyParametroRevalidacaoModel> ListaRevalidacao { get; }

        public VeiRevalidacaoDS()
        {
            DataSetName = "VeiRevalidacaoDS";
            Cabecalho = new TabelaRelatorio<CabecalhoRelatorioRevalidacao>("Cabecalho");
            Tables.Add(Cabecalho);
            ListaRevalidacao = new TabelaRelatorio<ToyParametroRevalidacaoModel>("ListaRevalidacao");
            Tables.Add(ListaRevalidacao);
        }
    }
}
