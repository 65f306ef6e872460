/*
 * Records a message on a Proposta of an Empresa and Revenda, with its date and the sending and
 * receiving user numbers.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiMensagemPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public DateTime DtaMensagem { get; set; }
        public int UsuarioOrigem { get; set; }
        public int UsuarioDestino { get; set; }
    }

}
