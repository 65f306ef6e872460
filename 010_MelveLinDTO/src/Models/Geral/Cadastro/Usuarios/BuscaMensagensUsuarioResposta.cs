using MelveLin.DTO.Results.Geral;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    /// <summary>
    ///     Classe de Resposta da Busca de Mensages de Usuários
    /// </summary>
    public class BuscaMensagensUsuarioResposta
    {
        /// <summary>
        ///     Construtor Default
        /// </summary>
        public BuscaMensagensUsuarioResposta()
        {
            // Paginacao is not created here and stays null until a caller assigns it.
            this.Resposta = new RespostaComandoResult();
            this.Mensagens = new List<MensagemUsuario>();
        }

        /// <summary>
        ///     Resultados da Paginação
        /// </summary>
        public SQLPaginacaoResultado<MensagemUsuario> Paginacao { get; set; }
        /// <summary>
        ///     Resposta do Comando
        /// </summary>
        public RespostaComandoResult Resposta { get; set; }
        /// <summary>
        ///     Lista de Mensagens
        /// </summary>
        public List<MensagemUsuario> Mensagens { get; set; }
    }

    /// <summary>
    ///     Classe para mensagens do usuários
    /// </summary>
    public class MensagemUsuarioBase
    {

        /// <summary>
        ///     Nome do Usuário Origem
        /// </summary>
        [SQLPaginacaoFiltro("GU.NOME")]
        public string UsuarioOrigemNome { get; set; }
        /// <summary>
        ///     Assunto da Mensagem
        /// </summary>
        [SQLPaginacaoFiltro("GM.ASSUNTO")]
        public string Assunto { get; set; }
        /// <summary>
        ///     Texto da Mensagem
        /// </summary>
        [SQLPaginacaoFiltro("GM.MENSAGEM")]
        public string Mensagem { get; set; }
    }

    /// <summary>
    ///     Classe para Mensagens de Usuário
    /// </summary>
    public class MensagemUsuario : MensagemUsuarioBase
    {
        /// <summary>
        ///     Data da Mensagem
        /// </summary>
        public DateTime DataMensagem { get; set; }
        /// <summary>
        ///     Usuário Origem
        /// </summary>
        public int UsuarioOrigem { get; set; }
        /// <summary>
        ///     Usuário Destino
        /// </summary>
        public int UsuarioDestino { get; set; }
        /// <summary>
        ///     Situação
        /// </summary>
        public string Situacao { get; set; }
        /// <summary>
        ///     Status
        /// </summary>
        public string Status { get; set; }
    }

    /// <summary>
    ///     Classe para Filtro de Mensagens de Usuários
    /// </summary>
    public class MensagemUsuarioFiltro : MensagemUsuarioBase
    {
        /// <summary>
        ///     Código do Usuário Origem
        /// </summary>
        [SQLPaginacaoFiltro("GM.USUARIO_ORIGEM")]
        public int? UsuarioOrigem { get; set; }
        /// <summary>
        ///     Usuário Destino
        /// </summary>
        [SQLPaginacaoFiltro("GM.USUARIO_DESTINO")]
        public int? UsuarioDestino { get; set; }
        /// <summary>
        ///     Data da Mensagem
        /// </summary>
        [SQLPaginacaoFiltro("GM.DTA_MENSAGEM")]
        public DateTime? DataMensagem { get; set; }

    }
}
