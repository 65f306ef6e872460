/*
 * Service list of an OS with a nullable total. The list is an IList, which allows indexing and
 * adding, unlike the IEnumerable lists in sibling responses.
 */
using MelveLin.DTO.Models.Oficina.FichaSeguimento.ConsultaDetalhadaOs;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.ConsultaDetalhadaOs
{
    public class ListarServicosOsResponse
    {
        public IList<DadosServicoModel> Servicos { get; set; }

        public decimal? ValorTotal { get; set; }
    }
}
