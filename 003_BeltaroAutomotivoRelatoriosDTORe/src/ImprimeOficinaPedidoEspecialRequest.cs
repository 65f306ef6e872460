/*
 * Request that combines the report header fields inherited from InfoRevendaModel with one client
 * record and a list of parts.
 */
using Beltaro.Automotivo.Relatorios.DTO.Model;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class ImprimeOficinaPedidoEspecialRequest : InfoRevendaModel
    {
        public DadosClienteAtendimentoModel DadosCliente { get; set; }
        public IList<ConsultaPecasEspeciaisAtendimentoModel> ListaPecas { get; set; }
    }
}
