/*
 * Pairs a command response with a list of pending approval items. The constructor creates both, so
 * a new instance starts with a non-null response and an empty list.
 */
using MelveLin.DTO.Results.Geral;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class BuscaAprovacaoPendenteResposta
    {
        public RespostaComandoResult Resposta { get; set; }
        public List<ItemAprovacao> Aprovacoes { get; set; }

        public BuscaAprovacaoPendenteResposta()
        {
            Resposta = new();
            Aprovacoes = new();
        }
    }
}
