/*
 * Total value of a contato's orcamentos together with their numbers as strings.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiValorOrcamentoDoContatoModel
    {
        public decimal ValorTotal { get; set; }
        public List<string> NumerosOrcamento { get; set; }
    }
}
