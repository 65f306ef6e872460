/*
 * Column-mapped shape of one EtqLayoutDados record. The base model holds the two-part key IdLayout
 * and IdDado, each limited to 0–999. The derived model adds position, size, field reference,
 * formatting and barcode settings.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;

namespace MelveLin.DTO.Models.Pecas
{
    public class EtqLayoutDadosBaseModel
    {

        /// <summary>
        /// Range is inclusive, so 999 passes and 1000 fails, and Required never fails on an int.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("ID_LAYOUT")]
        public int IdLayout { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("ID_DADO")]
        public int IdDado { get; set; }

    }

    public class EtqLayoutDadosModel : EtqLayoutDadosBaseModel
    {
        [Column("POSICAO_X")]
        public int PosicaoX { get; set; }

        [Column("POSICAO_Y")]
        public int PosicaoY { get; set; }

        [Column("ID_CAMPO")]
        public int? IdCampo { get; set; }

        [Column("TIPO_CAMPO")]
        public TipoCamposEtiqueta TipoCampo { get; set; }

        /// <summary>
        /// A null NomeCampo passes, and a set value may hold at most 50 characters.
        /// </summary>
        [MaxLength(50)]
        [Column("NOME_CAMPO")]
        public string? NomeCampo { get; set; }

        [Column("LARGURA")]
        public int Largura { get; set; }

        [Column("ALTURA")]
        public int Altura { get; set; }

        [Column("DECIMAIS")]
        public int? Decimais { get; set; }

        /// <summary>
        /// SepararMilhar is a nullable char with no validation.
        /// </summary>
        [Column("SEPARAR_MILHAR")]
        public char? SepararMilhar { get; set; }

        [Column("TIPO_CODIGO_BARRAS")]
        public TipoCodigoBarras TipoCodigoBarras { get; set; }

        [Column("QTD_LINHAS")]
        public int QtdLinhas { get; set; }

    }

}
