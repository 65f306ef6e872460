/*
 * Input for a parts-order run: a list of PecPedidoNaoTransmitidosModel items plus a transmission
 * text string.
 */
using MelveLin.DTO.Models.Pecas;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class ParametrosExecucaoPedidoPecas
    {
        public List<PecPedidoNaoTransmitidosModel> ListaPecPedidoNaoTransmitidos { get; set; }
        public string TextoTransmissao { get; set; }
    }
}
