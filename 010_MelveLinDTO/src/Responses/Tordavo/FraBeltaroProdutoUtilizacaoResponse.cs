/*
 * Wraps one list of FraProdutoUtilizacao items, null until assigned.
 */
using MelveLin.DTO.Models.Tordavo;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraBeltaroProdutoUtilizacaoResponse
    {
        public List<FraProdutoUtilizacao> Utilizacao { get; set; }
    }
}
