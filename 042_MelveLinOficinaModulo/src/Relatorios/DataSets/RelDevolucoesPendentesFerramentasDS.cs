using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data set of the pending tool returns report (RelatoriosModulo): tables DadosIniciais, DevolucoesPendentesFerramentas, each with the columns of
    /// the model it is filled from.
    /// </summary>
    public class RelDevolucoesPendentesFerramentasDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosIniciaisRelatoriosModel> DadosIniciais { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosRelDevolucoesPendentesModel> DevolucoesPendentesFerramentas { get; }

        public RelDevolucoesPendentesFerramentasDS()
        {
            DataSetName = "RelDevolucoesPendentesFerramentasDS";
            DadosIniciais = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosIniciaisRelatoriosModel>("DadosIniciais");
            Tables.Add(DadosIniciais);
            DevolucoesPendentesFerramentas = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosRelDevolucoesPendentesModel>("DevolucoesPendentesFerramentas");
            Tables.Add(DevolucoesPendentesFerramentas);
        }
    }
}
