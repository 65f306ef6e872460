/*
 * Holds the integration settings for one Empresa and Revenda pair: tenant and client ids, sync
 * dates, login data, a token with its expiry, status flags and an environment code. GetUrlReshop
 * turns the environment code into one of two fixed endpoint URLs.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerCadastroReshopModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int? TenantId { get; set; }

        public string ClientId { get; set; }

        /// <summary>
        /// DisplayFormat only changes how display helpers render the date, as day/month/year. The
        /// stored DateTime is unaffected.
        /// </summary>
        [DataType(DataType.Date)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? DateLastSync { get; set; }

        [DataType(DataType.Date)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? DateLastPayload { get; set; }

        public string Email { get; set; }

        public string Senha { get; set; }

        public DateTime? TokenExpirationDate { get; set; }

        public string Token { get; set; }

        /// <summary>
        /// RegularExpression must match the whole value, so only S or N passes. A null value skips
        /// the check.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
        public char? UtilizaReshop { get; set; }

        [RegularExpression("[SAE]", ErrorMessage = "Apenas os caracteres S, A ou E são permitidos")]
        public char? StatusUltimoEnvio { get; set; }

        //Ambiente: 0 -> hml 1 -> prd
        public int? Ambiente { get; set; }

        private readonly string ENDPOINT_HML = "https://reshop-stage.example";
        private readonly string ENDPOINT_PRD = "https://reshop.example";

        /// <summary>
        /// Throws when Ambiente is null. 0 returns the HML endpoint, and any other value, such as 1
        /// or 2, returns the PRD endpoint.
        /// </summary>
        public string GetUrlReshop()
        {
            if (Ambiente == null)
            {
                throw new Exception("Ambiente não cadastrado.");
            }

            if(Ambiente != 0)
            {
                return ENDPOINT_PRD;
            }

            return ENDPOINT_HML;
        }
    }
}
