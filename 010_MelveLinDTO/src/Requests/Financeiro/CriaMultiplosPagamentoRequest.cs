/*
 * Groups a list of PagamentoStoneDataModel entries under one Empresa and Revenda pair, so several
 * payments travel in a single request.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro;

namespace MelveLin.DTO.Requests.Financeiro
{
    public class CriaMultiplosPagamentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public List<PagamentoStoneDataModel> Pagamentos { get; set; }
    }
}
