/*
 * Wraps one list of FraProdutoUtilizacao items named Utilizacao, null until assigned.
 */
using MelveLin.DTO.Models.Tordavo;
using System.Collections.Generic;
namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraBeltaroProdutosAlternativosResponse
    {
        public List<FraProdutoUtilizacao> Utilizacao { get; set; }
    }
}
