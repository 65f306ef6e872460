using System.Data;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Oficina.Modulo;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Data set of the HistoricoClienteTitulos report (RelatorioHistoricoClienteTitulosModulo.PopulaDataSet):
    /// the client's titles, the header and the client's balance, each table with the columns of the
    /// model it is filled from.
    /// </summary>
    public class HistoricoClienteTitulosDS : DataSet
    {
        public TabelaRelatorio<TitulosConsultaHistoricoCliente> Titulos { get; }
        public TabelaRelatorio<CabecalhoRelatorioHistoricoClientesTitulos> DadosIniciais { get; }
        public TabelaRelatorio<DetalhesSituacaoSaldoCliente> DetalhesSituacaoSaldoCliente { get; }

        public HistoricoClienteTitulosDS()
        {
            DataSetName = "HistoricoClienteTitulosDS";
            Titulos = new TabelaRelatorio<TitulosConsultaHistoricoCliente>("Titulos");
            Tables.Add(Titulos);
            DadosIniciais = new TabelaRelatorio<CabecalhoRelatorioHistoricoClientesTitulos>("DadosIniciais");
            Tables.Add(DadosIniciais);
            DetalhesSituacaoSaldoCliente = new TabelaRelatorio<DetalhesSituacaoSaldoCliente>("DetalhesSituacaoSaldoCliente");
            Tables.Add(DetalhesSituacaoSaldoCliente);
        }
    }
}
