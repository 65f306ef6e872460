/*
 * Filter holding company and order numbers, plus a Swashbuckle example provider that supplies the
 * sample values 1 and 1 for generated API docs.
 */
using System.ComponentModel.DataAnnotations;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class FiltroVeiPedidoModel
    {
        public int Empresa { get; set; }

        public int Pedido { get; set; }
    }

    public class FiltroVeiPedidoModelExample : IExamplesProvider<FiltroVeiPedidoModel>
    {
        public FiltroVeiPedidoModel GetExamples()
        {
            return new FiltroVeiPedidoModel
            {
                Empresa = 1,
                Pedido = 1,
            };
        }
    }
}
