/*
 * Request to maintain client data: Filial, user code, a Modo string and the
 * ClienteManterDadosModel to apply.
 */
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.DTO.Requests.Mobile
{
    public class ManterDadosClienteRequest
    {
        public FilialRequest Filial { get; set; }
        public string CodigoUsuario { get; set; }
        public string Modo { get; set; }
        public ClienteManterDadosModel Cliente { get; set; }
    }
}
