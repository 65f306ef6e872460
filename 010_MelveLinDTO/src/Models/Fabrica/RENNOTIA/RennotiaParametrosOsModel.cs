/*
 * Integration settings per Empresa and Revenda: API URL and interval, an active flag held as a
 * string, a brand, internal-mail users, an activation date, an integration type and a token.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametrosOsModel
    {
        public string UrlApi { get; set; }
        public int IntervaloApi { get; set; }
        public string IntegracaoAtiva { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Marca { get; set; }
        public string UsuariosCorreioInterno { get; set; }
        /// <summary>
        /// Non-nullable, so an unset activation date reads as DateTime.MinValue.
        /// </summary>
        public DateTime DtaAtivacao { get; set; }
        /// <summary>
        /// Same single-character rule as the filter model: only "T" or "V" match as whole strings,
        /// and null passes.
        /// </summary>
        [MaxLength(1, ErrorMessage = "O campo deve ter apenas 1 caractere.")]
        [RegularExpression("T|V", ErrorMessage = "O campo deve ser T para Trucks e V para Vans e Cars")]
        public string TipoIntegracao { get; set; }
        public string Token { get; set; }
    }
}
