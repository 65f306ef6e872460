/*
 * Validated record with a three-int key region and a fields region. DtaEmissao and Kilometragem
 * are non-nullable, so omitting them yields DateTime.MinValue and 0, both accepted by Required.
 * Range still rejects a negative Kilometragem or one above 99,999,999. The nullable dates and
 * Cliente stay null when absent, and each string is capped by MaxLength but may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoSolicitacaoGarantiaModel
    {
        #region [CHAVE]

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        #endregion

        #region [CAMPOS]

        [Required]
        public DateTime DtaEmissao { get; set; }
        public DateTime? DtaEncerramento { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Kilometragem { get; set; }
        public DateTime? DtaFimGarantia { get; set; }

        [MaxLength(7)]
        public string Placa { get; set; }

        [MaxLength(20)]
        public string Modelo { get; set; }

        [MaxLength(21)]
        public string Motor { get; set; }
        public int? Cliente { get; set; }

        [MaxLength(17)]
        public string Chassi { get; set; }

        #endregion
    }
}
