using MelveLin.DTO.Requests.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RequestMostraVeiculos : ConsultaHistoricoClienteRequest
    {
        /// <summary>
        /// The pattern must match the whole value, so "S" or "N" passes and "SN" fails; a null
        /// value is not checked.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos.")]
        public string TodosVeiculos { get; set; }
    }
}
