/*
 * Groups descriptive strings with a list of PecaResponse parts and a list of ServicoResponse
 * services, both null until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class ReclamacoResponse
    {
        public string ResponsavelServico { get; set; }
        public List<PecaResponse> Pecas { get; set; }
        public string DescricaoReclamacao { get; set; }
        public string NroReclamacao { get; set; }
        public string TipoServico { get; set; }
        public List<ServicoResponse> Servicos { get; set; }
    }
}
