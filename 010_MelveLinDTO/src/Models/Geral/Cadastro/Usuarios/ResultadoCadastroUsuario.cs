/*
 * Pairs a command response with a list of user models. The constructor initializes both, so a new
 * instance starts with an empty list.
 */
using MelveLin.DTO.Results.Geral;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class ResultadoCadastroUsuario
    {
        public RespostaComandoResult Resposta { get; set; }
        public List<UsuarioModel> Usuarios { get; set; }

        public ResultadoCadastroUsuario()
        {
            this.Resposta = new(); 
            this.Usuarios = new();
        }
    }
}
