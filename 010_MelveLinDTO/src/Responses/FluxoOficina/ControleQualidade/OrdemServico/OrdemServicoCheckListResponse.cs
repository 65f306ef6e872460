/*
 * Extends OrdemServicoSolicitacaoResponse with an optional one-character type, an optional date
 * and a nullable user code paired with a name.
 */
using MelveLin.DTO.Responses.FluxoOficina.ControleQualidade.OrdemServico;
using System;

namespace MelveLin.DTO.Responses.FluxoOficina.ControleQualidade.OrdemServico
{
    public class OrdemServicoCheckListResponse : OrdemServicoSolicitacaoResponse
    {
        public char? Tipo { get; set; }
        public DateTime? DataRealizacao { get; set; }
        public int? CodigoUsuarioResponsavel { get; set; }
        public string NomeUsuarioResponsavel { get; set; }
    }
}
