/*
 * Request to maintain vehicle data: Filial, user code, a Modo string and the ObterVeiculoModel to
 * apply.
 */
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Requests.Mobile
{
    public class ManterDadosVeiculoRequest
    {
        public FilialRequest Filial { get; set; }
        public string CodigoUsuario { get; set; }
        public string Modo { get; set; }
        public ObterVeiculoModel Veiculo { get; set; }
    }
}
