using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Data set of the StarClass file report (RelatorioRennotiaMontaStarClassModulo): tables DadosGeral,
    /// RENNOTIAMontaStarClass, each with the columns of the model it is filled from.
    /// </summary>
    public class RENNOTIAMontaStarClassDS : DataSet
    {
        public TabelaRelatorio<RelatorioRennotiaMontaStarClassDadosGeraisModel> DadosGeral { get; }
        public TabelaRelatorio<RennotiaMontaStarClassModel> RENNOTIAMontaStarClass { get; }

        public RENNOTIAMontaStarClassDS()
        {
            DataSetName = "RENNOTIAMontaStarClassDS";
            DadosGeral = new TabelaRelatorio<RelatorioRennotiaMontaStarClassDadosGeraisModel>("DadosGeral");
            Tables.Add(DadosGeral);
            RENNOTIAMontaStarClass = new TabelaRelatorio<RennotiaMontaStarClassModel>("RENNOTIAMontaStarClass");
            Tables.Add(RENNOTIAMontaStarClass);
        }
    }
}
