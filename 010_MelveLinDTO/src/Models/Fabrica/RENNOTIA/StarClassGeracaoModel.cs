/*
 * Generation settings for a StarClass run, plus a wrapper that pairs them with concessionaria
 * web-service parameters. Empresa and Revenda are range-checked, and the invoice emission period
 * is optional at both ends. Part categories are held as separate strings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class StarClassGeracaoModel
    {
        /// <summary>
        /// Range makes 0 to 999999 valid for Empresa and 0 to 99 for Revenda, matching the six- and
        /// two-digit messages; any negative value fails.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        public DateTime? PeriodoEmissaoNotaFiscalInicial { get; set; }
        public DateTime? PeriodoEmissaoNotaFiscalFinal { get; set; }
        public string ModelosVeiculos { get; set; }
        public string TransmissaoDesconsiderar { get; set; }
        /// <summary>
        /// JsonIgnore keeps the array out of Newtonsoft JSON in both directions, so only the string
        /// TransmissaoDesconsiderar beside it is exchanged.
        /// </summary>
        [JsonIgnore]
        public string[] InTransmissaoDesconsiderar { get; set; }
        public string CategoriaPecasUtilizadasGenuinaCo { get; set; }
        public string CategoriaPecasUtilizadasGenuinaVans { get; set; }
        public string CategoriaPecasUtilizadasAlliance { get; set; }
        public string CategoriaPecasUtilizadasLubrificantes { get; set; }
        public string CategoriaPecasUtilizadasOutrasFontesCo { get; set; }
        public string CategoriaPecasUtilizadasOutrasFontesVans { get; set; }
        public string CategoriaPecasUtilizadasPneus { get; set; }
        public string CategoriaPecasUtilizadasOutros { get; set; }
    }
    public class ParametrosStarClassModel {
        public StarClassGeracaoModel Geracao { get; set; }
        public ParametrosWebServiceConcenssionariaModel Parametros { get; set; }
    }
}
