using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data set of the delivery checklist report of a visit or order (RelatorioCheckListOrdemServicoModulo, RelatorioCheckListOsModulo): tables CheckListOS, CheckListOSItens, Cliente, Veiculo, each with the columns of
    /// the model it is filled from.
    /// </summary>
    public class RelCheckListOSDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioCheckListModel> CheckListOS { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioCheckListItensModel> CheckListOSItens { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioCheckListDadosClienteVeiculo> Cliente { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioCheckListDadosClienteVeiculo> Veiculo { get; }

        public RelCheckListOSDS()
        {
            DataSetName = "RelCheckListOSDS";
            CheckListOS = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioCheckListModel>("CheckListOS");
            Tables.Add(CheckListOS);
            CheckListOSItens = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioCheckListItensModel>("CheckListOSItens");
            Tables.Add(CheckListOSItens);
            Cliente = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioCheckListDadosClienteVeiculo>("Cliente");
            Tables.Add(Cliente);
            Veiculo = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioCheckListDadosClienteVeiculo>("Veiculo");
            Tables.Add(Veiculo);
        }
    }
}
