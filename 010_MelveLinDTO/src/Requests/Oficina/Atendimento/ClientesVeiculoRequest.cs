/*
 * Lists the customers of a vehicle given by chassis; it mirrors VeiculosClienteRequest, which
 * takes a customer instead of a chassis.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class ClientesVeiculoRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public string Chassi { get; set; }
        /// <summary>
        /// Required on a bool cannot detect omission, because a missing value arrives as false.
        /// </summary>
        [Required]
        public bool ApenasProprietarioAtual { get; set; }
        [Required]
        public int CodigoOrigem { get; set; }
    }
}
