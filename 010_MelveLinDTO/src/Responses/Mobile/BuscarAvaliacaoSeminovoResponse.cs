/*
 * Response with a list of AvaliacoesSeminovoResponse records, a RespostaResponse status and three
 * bool flags.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class BuscarAvaliacaoSeminovoResponse
    {
        public bool IncluirPedidoMobile { get; set; }
        public RespostaResponse Resposta { get; set; }
        public bool UsuarioVendedor { get; set; }
        public bool UsuarioAvaliador { get; set; }
        /// <summary>
        /// Set independently of AvaliacoesSeminovos; nothing here keeps the two in step.
        /// </summary>
        public int TotalRegistros { get; set; }
        public List<AvaliacoesSeminovoResponse> AvaliacoesSeminovos { get; set; }
    }
}
