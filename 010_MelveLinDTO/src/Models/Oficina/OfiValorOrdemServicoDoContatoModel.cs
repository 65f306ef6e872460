/*
 * Holds a contact's total value together with the order numbers it covers, kept as strings.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiValorOrdemServicoDoContatoModel
    {
        public decimal ValorTotal { get; set; }
        public List<string> NumerosOrdemServico { get; set; }
    }
}
