/*
 * Answers a stock-adjustment request with a numeric status, a message and a list of per-item log
 * entries.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class AcertaEstoqueResponse
    {
        public int status { get; set; }

        public string mensagem { get; set; }

        public List<AcertaEstoqueLog> mensagemRetorno { get; set; }
    }
}
