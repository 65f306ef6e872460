using MelveLin.DTO.Results.Geral;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    /// <summary>
    ///     Classe para o resultado para Buscar Funções de Usuários 
    /// </summary>
    public class ResultadoBuscaFuncoesUsuario
    {

        /// <summary>
        ///     Construtor Default
        /// </summary>
        public ResultadoBuscaFuncoesUsuario()
        {
            // Both are created at once so callers can add functions and set the response without
            // null checks.
            this.Resposta = new RespostaComandoResult();
            this.Funcoes = new List<RespostaFuncao>();
        }

        /// <summary>
        ///     Código do Usuário
        /// </summary>
        public string CodigoUsuario { get; set; }
        /// <summary>
        ///     Resposta da retorno do resultado
        /// </summary>
        public RespostaComandoResult Resposta { get; set; }
        /// <summary>
        ///     Lista de Respostas das Funções
        /// </summary>
        public List<RespostaFuncao> Funcoes { get; set; }
    }

    /// <summary>
    ///     Classe para tratar respostas de funções
    /// </summary>
    public class RespostaFuncao
    {
        /// <summary>
        ///     Código da Função
        /// </summary>
        public string Funcao { get; set; }
        /// <summary>
        ///     Descrição da Função
        /// </summary>
        public string DescricaoFuncao { get; set; }
        /// <summary>
        ///     Definição flag se usuário possui a função 
        /// </summary>
        public string UsuarioPossuiFuncao { get; set; }
        /// <summary>
        ///     Módulos da Função
        /// </summary>
        public string Modulos { get; set; }

    }
}
