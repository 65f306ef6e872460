/*
 * Outcome of a login: the user, response status, accessible branches, issued token, database
 * instance and an integration flag. LoginToken reads Resposta.Erro to detect failure, and
 * otherwise returns Token.
 */
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Results.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Utils;
using MelveLin.Seguranca;
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.Geral
{
    /// <summary>
    /// Resultado do Login
    /// </summary>
    public class ResultadoLogin
    {
        public string InstanciaBd { get; set; }
        public bool IntegraICarros { get; set; }
        public UsuarioModel Usuario { get; set; }
        public RespostaComandoResult Resposta { get; set; }
        public List<Filiais> Filiais { get; set; }
        public Token Token { get; set; }

        /// <summary>
        /// Construtor da classe ResultadoLogin
        /// </summary>
        public ResultadoLogin()
        {
            // Token and InstanciaBd stay null until they are filled in. The other reference
            // members start as empty objects, so Resposta.Erro and Filiais can be read without
            // null checks.
            Usuario = new UsuarioModel();
            Resposta = new RespostaComandoResult();
            Filiais = new List<Filiais>();
        }
    }
}
