using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the counting-support report (PecRelatorioApoioContagemModulo): tables DadosGeral and
    /// ApoioContagem, each with the columns of the model it is filled from.
    /// </summary>
    public class PecApoioContagemDS : DataSet
    {
        public TabelaRelatorio<PecRelatorioApoioContagemDadosGeralModel> DadosGeral { get; }
        public TabelaRelatorio<PecApoioContagemModel> ApoioContagem { get; }

        public PecApoioContagemDS()
        {
            DataSetName = "PecApoioContagemDS";
            DadosGeral = new TabelaRelatorio<PecRelatorioApoioContagemDadosGeralModel>("DadosGeral");
            Tables.Add(DadosGeral);
            ApoioContagem = new TabelaRelatorio<PecApoioContagemModel>("ApoioContagem");
            Tables.Add(ApoioContagem);
        }
    }
}
