/*
 * One detail row of daily stock movement. Its DataAnnotations limits only take effect when a
 * validator runs over the object. ItemEstoque and ValCustoMedio are the only nullable properties,
 * and the only ones with no constraints.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class GeraEstoqueDiarioAnaliticoResult
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public Int32 Empresa { get; set; }

        public Int32? ItemEstoque { get; set; }

        /// <summary>
        /// Bounds of 0 and 999999999999 select the Range(double, double) overload, so the Int64 is
        /// compared as a double. 999999999999 passes and 1000000000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public Int64 NumeroNotaFiscal { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public Int32 Categoria { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public Int32 Grupo { get; set; }

        /// <summary>
        /// Required rejects null, empty or whitespace-only text, and MaxLength(5) caps the length,
        /// so "12345" passes and "123456" fails.
        /// </summary>
        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        [Required]
        public DateTime DtaEntradaSaida { get; set; }

        public Decimal? ValCustoMedio { get; set; }

        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Required]
        public Char Tipo { get; set; }

        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        [Required]
        [MaxLength(40)]
        public string CodigoInvertido { get; set; }
    }
}
