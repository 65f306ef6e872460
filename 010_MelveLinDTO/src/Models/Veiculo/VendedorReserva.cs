/*
 * Pairs a UsuarioReserva code with its NomeUsuarioReserva.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VendedorReserva
    {
        public int UsuarioReserva { get; set; }
        public string NomeUsuarioReserva { get; set; }
    }
}
