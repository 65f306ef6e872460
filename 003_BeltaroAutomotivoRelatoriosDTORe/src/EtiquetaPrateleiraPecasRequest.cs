/*
 * Request for shelf labels: a list of RetornaPecasGrupoEtiqueta items, an integer TipoEtiqueta and
 * a barcode flag, with DataAnnotations attributes bounding each item's fields. The attributes take
 * effect only when a DataAnnotations validator runs on each item.
 */
using System.ComponentModel.DataAnnotations;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class EtiquetaPrateleiraPecasRequest
    {
        public IList<RetornaPecasGrupoEtiqueta> ItensEtiqueta { get; set; }
        public int TipoEtiqueta { get; set; }
        public bool ImprimirCodigoBarras { get; set; }
    }

    public class RetornaPecasGrupoEtiqueta
    {
        /// <summary>
        /// Range is inclusive: 0 and 999 pass, while 1000 or any negative number fails with the
        /// three-digit message.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Grupo { get; set; }

        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        /// <summary>
        /// Optional field: MaxLength ignores null, so only a non-null value over 24 characters
        /// fails.
        /// </summary>
        [MaxLength(24)]
        public string ItemEdicao { get; set; }

        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        [Required]
        public decimal PrecoPublicoAtual { get; set; }
        public double? BasePis { get; set; }
        public double? BaseCofins { get; set; }
        public double? PctPisImporta { get; set; }
        public double? ImpostoImportacao { get; set; }

        [Required]
        public double QtdEmbalagem { get; set; }

        /// <summary>
        /// Accepts 0 through 9999999; 10000000 fails with the seven-digit message.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Required rejects null, empty or whitespace-only text, and MaxLength(2) then allows at
        /// most two characters.
        /// </summary>
        [Required]
        [MaxLength(2)]
        public string LocacaoZona { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int LocacaoRua { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int LocacaoEstante { get; set; }

        [Required]
        [MaxLength(3)]
        public string LocacaoPrateleira { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int LocacaoNumero { get; set; }

        [Required]
        public string LocacaoTexto { get; set; }
    }
}
