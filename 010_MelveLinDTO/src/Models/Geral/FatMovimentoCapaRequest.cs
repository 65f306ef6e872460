/*
 * Carries the fields of a request for a movement header. Every field except Empresa and Revenda is
 * nullable, and Range and MaxLength treat null as valid, so only the values that are supplied get
 * checked.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class FatMovimentoCapaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        [Range(0, 999999999999)]
        public long? NumeroNotaFiscal { get; set; }

        [MaxLength(5)]
        public string? SerieNotaFiscal { get; set; }

        [MaxLength(3)]
        public string? TipoTransacao { get; set; }

        [Range(0, 99999)]
        public int? Contador { get; set; }

        /// <summary>
        /// 44 characters is the length of an NF-e access key.
        /// </summary>
        [MaxLength(44)]
        public string? NotaFiscalChaveAcesso { get; set; }
    }
}
