using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data set of the tool movement report (RelatorioMovimentacaoFerramentasModulo): tables DadosIniciais, MovimentacaoFerramentas, each with the columns of
    /// the model it is filled from.
    /// </summary>
    public class RelMovimentacaoFerramentasDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosIniciaisRelatoriosModel> DadosIniciais { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosRelMovimentacaoFerramentas> MovimentacaoFerramentas { get; }

        public RelMovimentacaoFerramentasDS()
        {
            DataSetName = "RelMovimentacaoFerramentasDS";
            DadosIniciais = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosIniciaisRelatoriosModel>("DadosIniciais");
            Tables.Add(DadosIniciais);
            MovimentacaoFerramentas = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosRelMovimentacaoFerramentas>("MovimentacaoFerramentas");
            Tables.Add(MovimentacaoFerramentas);
        }
    }
}
