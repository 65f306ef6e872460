/*
 * Print request for a special order: the InfoRevenda header plus customer data and the list of
 * parts.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class ImprimeOficinaPedidoEspecialRequest : InfoRevenda
    {
        public DadosClienteAtendimentoModel DadosCliente { get; set; }
        public List<ConsultaPecasEspeciaisAtendimentoModel> ListaPecas { get; set; }
    }
}
