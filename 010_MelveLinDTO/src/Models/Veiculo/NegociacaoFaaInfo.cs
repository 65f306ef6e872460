/*
 * Wraps a list of negotiations so several travel in one payload.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo;

public class NegociacaoFaaInfo
{
    public List<NegociacaoFaa> Negociacao { get; set; }
}
