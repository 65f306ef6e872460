/*
 * Wraps one list of FraProdutoIntegrado items, null until assigned.
 */
using MelveLin.DTO.Models.Tordavo;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraProdutosIntegradosResponse
    {
        public List<FraProdutoIntegrado> FraProdutoIntegrados { get; set; }
    }
}
