using MelveLin.DTO.Models.Veiculo;
using System;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Typed data set of the VeiAgendaEntregaVeiculos report (RelatorioAgendaEntregaVeiculoModel).
    /// Its table AgendaEntregaVeiculosResultadoModel carries one column per property of
    /// AgendaEntregaVeiculosResultadoModel, the rows GerenciadorDataSet.FillDataTable copies in by
    /// property name.
    /// </summary>
    public class VeiAgendaEntregaVeiculo : DataSet
    {
        public AgendaEntregaVeiculosResultadoModelDataTable AgendaEntregaVeiculosResultadoModel { get; }

        public VeiAgendaEntregaVeiculo()
        {
            DataSetName = "VeiAgendaEntregaVeiculo";
            AgendaEntregaVeiculosResultadoModel = new AgendaEntregaVeiculosResultadoModelDataTable();
            Tables.Add(AgendaEntregaVeiculosResultadoModel);
        }

        /// <summary>
        /// Table AgendaEntregaVeiculosResultadoModel: the columns of AgendaEntregaVeiculosResultadoModel.
        /// </summary>
        public class AgendaEntregaVeiculosResultadoModelDataTable : DataTable
        {
            public AgendaEntregaVeiculosResultadoModelDataTable() : base("AgendaEntregaVeiculosResultadoModel")
            {
                foreach (var propriedade in typeof(DTO.Models.Veiculo.AgendaEntregaVeiculosResultadoModel).GetProperties())
                {
                    Columns.Add(propriedade.Name, Nullable.GetUnderlyingType(propriedade.PropertyType) ?? propriedade.PropertyType);
                }
            }
        }
    }
}
