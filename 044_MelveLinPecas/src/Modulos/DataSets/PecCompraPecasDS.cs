using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the parts purchase report (PecRelatorioCompraPecasModulo): tables DadosGeral and CompraPecas,
    /// each with the columns of the model it is filled from.
    /// </summary>
    public class PecCompraPecasDS : DataSet
    {
        public TabelaRelatorio<PecRelatorioCompraPecasDadosGeraisModel> DadosGeral { get; }
        public TabelaRelatorio<PecCompraPecasModel> CompraPecas { get; }

        public PecCompraPecasDS()
        {
            DataSetName = "PecCompraPecasDS";
            DadosGeral = new TabelaRelatorio<PecRelatorioCompraPecasDadosGeraisModel>("DadosGeral");
            Tables.Add(DadosGeral);
            CompraPecas = new TabelaRelatorio<PecCompraPecasModel>("CompraPecas");
            Tables.Add(CompraPecas);
        }
    }
}
