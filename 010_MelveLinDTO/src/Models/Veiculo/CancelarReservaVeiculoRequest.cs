/*
 * Request to cancel a reservation for the given Empresa, Revenda and Usuario. Veiculo is optional,
 * AlteraStatusVeiculo reads false when it is not sent, and PerguntaCancelarReserva reads null when
 * it is not sent.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class CancelarReservaVeiculoRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }
        public string Veiculo { get; set; }

        public bool AlteraStatusVeiculo { get; set; }
        public string PerguntaCancelarReserva { get; set; }
    }
}
