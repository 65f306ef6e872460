using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data set of the allocated tools report (RelatoriosModulo): tables DadosIniciais, FerramentasAlocadas, each with the columns of
    /// the model it is filled from.
    /// </summary>
    public class RelFerramentasAlocadasDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosIniciaisRelatoriosModel> DadosIniciais { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosRelFerramentasAlocadas> FerramentasAlocadas { get; }

        public RelFerramentasAlocadasDS()
        {
            DataSetName = "RelFerramentasAlocadasDS";
            DadosIniciais = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosIniciaisRelatoriosModel>("DadosIniciais");
            Tables.Add(DadosIniciais);
            FerramentasAlocadas = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.DadosRelFerramentasAlocadas>("FerramentasAlocadas");
            Tables.Add(FerramentasAlocadas);
        }
    }
}
