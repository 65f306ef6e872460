/*
 * Holds a token string with its creation and expiration timestamps.
 */
using System;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class DadosTokenUsuario
    {
        public string Token { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime ExpirationDate { get; set; }
    }
}
