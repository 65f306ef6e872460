/*
 * Holds the GNRE settings for one Empresa and Revenda: the layout version, the environment, an
 * automatic-generation flag with its days-to-due-date value and start date, a directory,
 * GnreBancoRemessa, the certificate path and password, and web-service addresses. The addresses
 * cover three operations in each of two environments. Nullable fields skip their checks when
 * absent, and the rest are bounded by DataAnnotations.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro.GNRE
{
    public class FinGnreParametrosModel
    {
        /// <summary>
        /// Nothing marks this Required, but an unset int is 0 and still fails the 1–999999 range.
        /// </summary>
        [Range(1, 999999, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Range(1, 99, ErrorMessage = "O campo {0} aceita apenas valores entre 1 e 99.")]
        public int Revenda { get; set; }

        [MaxLength(6, ErrorMessage = "O campo {0} aceita no máximo 6 caracteres.")]
        public string GnreVersao { get; set; }

        /// <summary>
        /// The message reads 1 as Produção and 2 as Homologação; any other value, including an
        /// unset 0, fails.
        /// </summary>
        [Range(1, 2, ErrorMessage = "O campo {0} aceita apenas os valores 1 - Produção ou 2 - Homologação.")]
        public int GnreAmbiente { get; set; }

        /// <summary>
        /// Null skips the pattern check; a value that is set must be exactly S or N, because the
        /// whole text has to match.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita apenas os valores 'S' - Sim ou 'N' - Não.")]
        public char? GnreGeracaoAutomatica { get; set; }

        /// <summary>
        /// Absence passes, and 0 is allowed when a value is present.
        /// </summary>
        [Range(0, 99, ErrorMessage = "O campo {0} aceita apenas valores entre 0 e 99.")]
        public int? GnreDiasVencimento { get; set; }

        public DateTime? DataInicioAutomacao { get; set; }

        [MaxLength(300, ErrorMessage = "O campo {0} aceita no máximo 300 caracteres.")]
        public string GnreDiretorio { get; set; }

        public int? GnreBancoRemessa { get; set; }

        [MaxLength(255, ErrorMessage = "O campo {0} aceita no máximo 255 caracteres.")]
        public string PasswordCertificado { get; set; }

        [MaxLength(255, ErrorMessage = "O campo {0} aceita no máximo 255 caracteres.")]
        public string PathCertificado { get; set; }

        /// <summary>
        /// For each of ConfigUF, LoteRecepcao and ResultadoLote there is a Homo field and a Prod
        /// field, one per GnreAmbiente value, and each is capped at 400 characters.
        /// </summary>
        [MaxLength(400, ErrorMessage = "O campo {0} aceita no máximo 400 caracteres.")]
        public string GnreWSHomoConfigUF { get; set; }

        [MaxLength(400, ErrorMessage = "O campo {0} aceita no máximo 400 caracteres.")]
        public string GnreWSHomoLoteRecepcao { get; set; }

        [MaxLength(400, ErrorMessage = "O campo {0} aceita no máximo 400 caracteres.")]
        public string GnreWSHomoResultadoLote { get; set; }

        [MaxLength(400, ErrorMessage = "O campo {0} aceita no máximo 400 caracteres.")]
        public string GnreWSProdConfigUF { get; set; }

        [MaxLength(400, ErrorMessage = "O campo {0} aceita no máximo 400 caracteres.")]
        public string GnreWSProdLoteRecepcao { get; set; }

        [MaxLength(400, ErrorMessage = "O campo {0} aceita no máximo 400 caracteres.")]
        public string GnreWSProdResultadoLote { get; set; }
    }
}
