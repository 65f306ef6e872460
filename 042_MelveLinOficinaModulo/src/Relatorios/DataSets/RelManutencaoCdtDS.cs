using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data set of the RelManutencaoCdt report (RelManutencaoCdtModulo): tables DadosFiltro, RelManutencaoCdt, each with the columns of
    /// the model it is filled from.
    /// </summary>
    public class RelManutencaoCdtDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Requests.Oficina.CDT.DadosFiltroModel> DadosFiltro { get; }
        public TabelaRelatorio<MelveLin.DTO.Requests.Oficina.CDT.RelManutencaoCdtModel> RelManutencaoCdt { get; }

        public RelManutencaoCdtDS()
        {
            DataSetName = "RelManutencaoCdtDS";
            DadosFiltro = new TabelaRelatorio<MelveLin.DTO.Requests.Oficina.CDT.DadosFiltroModel>("DadosFiltro");
            Tables.Add(DadosFiltro);
            RelManutencaoCdt = new TabelaRelatorio<MelveLin.DTO.Requests.Oficina.CDT.RelManutencaoCdtModel>("RelManutencaoCdt");
            Tables.Add(RelManutencaoCdt);
        }
    }
}
