/*
 * Holds per-user settings where most references are nullable ints, so absence can be expressed,
 * and several text flags are limited to the single letters S or N.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Geral
{
    public class AtualizarUsuarioRevendaRequest
    {
        public int Usuario { get; set; }

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        /// <summary>
        /// The pattern must match the whole string, so "S" or "N" pass while "SN" or "s" fail;
        /// Required also rejects null, empty and whitespace-only text.
        /// </summary>
        [Required]
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas.")]
        public string Padrao { get; set; }

        public int? Impressora { get; set; }

        public int? ImpressoraEspecialRomaneio { get; set; }

        public int? Caixa { get; set; }

        public int? Expedicao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas.")]
        public string NotificacaoPeca { get; set; }

        public string VisualizarVendedores { get; set; }

        public int? ImpressoraSeparacaoPecas { get; set; }

        public int? ImpressoraDllOs { get; set; }

        public int? ImpressoraDllOrcamento { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas.")]
        public string DirProgramaImpressaoDll { get; set; }
    }
}
