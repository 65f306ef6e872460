using System.Data;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    /// <summary>
    /// Data set of the PecInventarioVeiculos reports (RelatorioPecInventarioVeiculos): table InventarioVeiculos,
    /// with the columns of the model it is filled from.
    /// </summary>
    public class PecInventarioVeiculosDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel> InventarioVeiculos { get; }

        public PecInventarioVeiculosDS()
        {
            DataSetName = "PecInventarioVeiculosDS";
            InventarioVeiculos = new TabelaRelatorio<MelveLin.DTO.Models.Pecas.PecRelatorioInventarioVeiculosModel>("InventarioVeiculos");
            Tables.Add(InventarioVeiculos);
        }
    }
}
