/*
 * Extends a request type with a result list, so the response carries the request's fields too; the
 * list starts null.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Responses.FluxoOficina.ControleQualidade.Manutencao
{
    public class SolicitacoesOsResponse : ObterSolicitacoesOSRequest
    {
        public List<SolicitacaoOs> SolicitacoesOs { get; set; }
    }
}
