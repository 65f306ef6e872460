/*
 * RelPlanoContasModel is the validated report filter. AgendaRelPlanoContasModel decodes it from
 * schedule JSON. JsonRequestPlanoContas is the flat request, adding the common
 * JsonPadraoRelatorios fields and PathRelatorio. The two name the account bounds differently,
 * ContaInicial/ContaFinal versus ContaIni/ContaFim, so copying between them must map these fields
 * by hand.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using MelveLin.Utils.CNPComponentes;
namespace MelveLin.DTO.Models.Geral.RelatoriosApollo
{
    public class RelPlanoContasModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        /// <summary>
        /// Accepts at most six characters.
        /// </summary>
        [Required]
        [StringLength(6, ErrorMessage = "O campo exige o formato AAAAMM")]
        public string AnoMes { get; set; }
        /// <summary>
        /// The four flag fields share one rule: a single letter, S or N, enforced by StringLength
        /// and the pattern together.
        /// </summary>
        [Required]
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S e N são permitidas")]
        public string IntervaloConta { get; set; }
        [Required]
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S e N são permitidas")]

        public string Definitivo { get; set; }
        [Required]
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S e N são permitidas")]
        public string ListarParametros { get; set; }
        [Required]
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S e N são permitidas")]
        public string Saldo { get; set; }
        /// <summary>
        /// Non-nullable, so an unset Ordem arrives as 0.
        /// </summary>
        [Required]
        public int Ordem { get; set; }
        /// <summary>
        /// Both account bounds are optional, may be null, and are capped at ten characters.
        /// </summary>
        [StringLength(10)]
        public string ContaInicial { get; set; }
        [StringLength(10)]
        public string ContaFinal { get; set; }
    }

    public class JsonRequestPlanoContas: JsonPadraoRelatorios
    {
        public string AnoMes { get; set; }
        public string IntervaloConta { get; set; }
        public string Definitivo { get; set; }
        public string ListarParametros { get; set; }
        public string Saldo { get; set; }
        public int Ordem { get; set; }
        /// <summary>
        /// Present only on the request; RelPlanoContasModel has no report path.
        /// </summary>
        public string PathRelatorio { get; set; }
        public string ContaIni { get; set; }
        public string ContaFim { get; set; }
    }
}
