/*
 * Nests two shapes for a KPI report. The first is the filter input: Empresa, Revenda, a date
 * range, an optional MaoDeObraLavagem value and an S/N flag. The second is the resulting Excel
 * file, given as a name plus a Base64 payload.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyKPIDuoTecModel
    {
        public class ToyKPIDuoTecFiltros
        {
            [Required]
            public int Empresa { get; set; }
            [Required]
            public int Revenda { get; set; }
            [Required]
            public DateTime DataInicio { get; set; }
            [Required]
            public DateTime DataFim { get; set; }
            public string? MaoDeObraLavagem { get; set; }
            /// <summary>
            /// RegularExpressionAttribute requires the whole string to match, so only "S" or "N"
            /// passes and lowercase fails. MaxLength(1) repeats the one-character limit.
            /// </summary>
            [Required]
            [MaxLength(1)]
            [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
            public string ApenasOSDuoTec { get; set; }
        }

        public class ToyKPIDuoTecArquivoBase64
        {
            public string NomeArquivo { get; set; }
            public object? ArquivoExcelBase64 { get; set; }
        }
    }
}
