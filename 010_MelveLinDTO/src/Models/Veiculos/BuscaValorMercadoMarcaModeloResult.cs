/*
 * Extends VeiValorMercadoModel with brand columns, each mapped by Column to its database name and
 * length-checked by MaxLength where set.
 */
using MelveLin.DTO.Models.Veiculo;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    public class BuscaValorMercadoMarcaModeloResult : VeiValorMercadoModel
    {
        /// <summary>
        /// NomeMarca is marked Required although its type allows null, so a null value compiles but
        /// fails validation.
        /// </summary>
        [Required]
        [MaxLength(40)]
        [Column("NOME_MARCA")]
        public string? NomeMarca { get; set; }

        [Column("MARCA_SIGA")]
        public int? MarcaSiga { get; set; }

        [Column("MARCA_WEBMOTORS")]
        public int? MarcaWebmotors { get; set; }

        [Column("SISTEMATICA")]
        public char? Sistematica { get; set; }

        [Column("CODIGO_ESTOQUEVEIC_MMC")]
        public int? CodigoEstoqueveicMmc { get; set; }

        [MaxLength(30)]
        [Column("ID_MARCA_H3S")]
        public string? IdMarcaH3s { get; set; }

        /// <summary>
        /// MaxLength(-1) means the maximum allowed length, so this attribute puts no length limit
        /// on the logo bytes.
        /// </summary>
        [MaxLength(-1)]
        [Column("LOGO_MARCA")]
        public byte[]? LogoMarca { get; set; }

        [Column("INATIVA")]
        public char? Inativa { get; set; }

        [MaxLength(50)]
        [Column("CODIGO_ABRAC")]
        public string? CodigoAbrac { get; set; }

        [MaxLength(4)]
        [Column("COD_MARCA_RALRETOR")]
        public string? CodMarcaRalretor { get; set; }

        [Column("CD_MARCA_RIM_DRABETIX")]
        public int? CdMarcaRimDrabetix { get; set; }
    }
}
