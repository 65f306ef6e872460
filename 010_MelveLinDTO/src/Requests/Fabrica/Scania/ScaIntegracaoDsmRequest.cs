/*
 * Defines two requests keyed by Empresa and Revenda: ScaIntegracaoDsmRequest adds the SoGera flag
 * and an optional DtaAtual, and ScaArquivoTslDsmRequest adds the ImportaTsl switch.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaIntegracaoDsmRequest
    {
        [Required(ErrorMessage = "O campo Empresa é obrigatório. ")]
        [Range(0, 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório. ")]
        [Range(0, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Revenda { get; set; }

        /// <summary>
        /// Defaults to N, which passes; the whole value must be S or N, so "s" or "SN" fail, while
        /// null or empty passes.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        public string SoGera { get; set; } = "N";

        public DateTime? DtaAtual { get; set; }
    }

    public class ScaArquivoTslDsmRequest
    {
        [Required(ErrorMessage = "O campo Empresa é obrigatório. ")]
        [Range(0, 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório. ")]
        [Range(0, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Revenda { get; set; }
        /// <summary>
        /// Left unset, ImportaTsl stays false.
        /// </summary>
        public bool ImportaTsl { get; set; }
    }
}
