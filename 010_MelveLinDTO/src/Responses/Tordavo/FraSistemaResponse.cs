/*
 * A paged list of FraSistema items; unlike FraProdutoResponse, Count is an int and no JSON name
 * attributes are set.
 */
using MelveLin.DTO.Models.Tordavo;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraSistemaResponse
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int Count { get; set; }
        public List<FraSistema> Sistemas { get; set; }
    }
}
