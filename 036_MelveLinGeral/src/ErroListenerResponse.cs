/*
 * Data holder for one failed listener login. It pairs the login request that was sent with any
 * result that came back, the error message and when it was processed.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using System;

namespace MelveLin.Geral
{
    /// <summary>
    /// Lista de erro no login do listener
    /// </summary>
    public class ErroListenerResponse
    {

        public Int32 Empresa { get; set; }

        public Int32 Revenda { get; set; }

        public EfetuarLogin LoginToken { get; set; }

        public ResultadoLogin? Login { get; set; }

        public string Menu { get; set; }

        public int? Funcao { get; set; }

        public string? MensagemErro { get; set; }

        public DateTime? DataProcessamento { get; set; }

    }
}
