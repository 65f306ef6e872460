/*
 * Lists a customer's vehicles, mirroring ClientesVeiculoRequest with Cliente in place of Chassi;
 * its Required marks accept 0 and false, so omitted values pass.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class VeiculosClienteRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public int Cliente { get; set; }
        [Required]
        public bool ApenasProprietarioAtual { get; set; }
        [Required]
        public int CodigoOrigem { get; set; }
    }
}
