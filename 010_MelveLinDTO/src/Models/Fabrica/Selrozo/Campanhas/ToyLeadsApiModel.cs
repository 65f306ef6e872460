/*
 * Holds the settings for calling the leads API for one Empresa and Revenda: post and get URLs, the
 * token URL, client and user credentials, DealerCode, DealerToken, FomaContatoLead and
 * OrigemTrafegoLead.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo.Campanhas
{
    public class ToyLeadsApiModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public string UrlPostLead { get; set; }
        public string UrlGetLead { get; set; }
        /// <summary>
        /// UtilizaAPI is a string, not a bool, and has no Required mark. As with UrlPostLead and
        /// UrlGetLead, it may be null, while the Required strings fail validation when null or
        /// blank.
        /// </summary>
        public string UtilizaAPI { get; set; }
        [Required]
        public string UrlToken { get; set; }
        [Required]
        public string ClientIdApi { get; set; }
        [Required]
        public string ClientSecretApi { get; set; }
        [Required]
        public string UsernameApi { get; set; }
        [Required]
        public string PasswordApi { get; set; }
        [Required]
        public string DealerCode { get; set; }
        [Required]
        public string DealerToken { get; set; }
        [Required]
        public string FomaContatoLead { get; set; }
        [Required]
        public string OrigemTrafegoLead { get; set; }
    }
}
