/*
 * OS query filter extending RennotiaParametroBaseModel with optional opening and closing date
 * ranges, a status, an OS number held as text, an integration type and a token.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaFiltrosOsModel : RennotiaParametroBaseModel
    {
        public DateTime? DataInicioAberturaFiltro { get; set; }
        public DateTime? DataFimAberturaFiltro { get; set; }
        public DateTime? DataInicioEncerramentoOsFiltro { get; set; }
        public DateTime? DataFimEncerramentoOsFiltro { get; set; }
        public string StatusOSFiltro { get; set; }
        public string NroOsFiltro { get; set; }

        /// <summary>
        /// RegularExpressionAttribute demands a whole-string match, so the pattern T|V admits only
        /// "T" or "V"; null passes both checks.
        /// </summary>
        [MaxLength(1, ErrorMessage = "O campo deve ter apenas 1 caractere.")]
        [RegularExpression("T|V", ErrorMessage = "O campo deve ser T para Trucks e V para Vans e Cars")]
        public string TipoIntegracao { get; set; }
        public string Token { get; set; }
    }
}
