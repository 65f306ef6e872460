/*
 * Carries a token, a key string and a one-character system code together as one value.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class ChaveAcesso
    {
        public string Token { get; set; }
        public string Chave { get; set; }
        public char Sistema { get; set; }
    }
}
