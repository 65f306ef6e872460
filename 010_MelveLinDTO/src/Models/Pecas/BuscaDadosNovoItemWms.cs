/*
 * Shapes for a WMS item lookup. BuscaDadosNovoItemWmsRequestModel carries the Empresa and Revenda
 * keys plus an optional DataInicioWMS–DataFimWMS window. Each returned row is a
 * BuscaDadosNovoItemWmsModel, which adds per-Revenda unit, barcode, size, weight, conversion,
 * sale-multiple, brand and reserved-quantity columns to the inherited PecItemEstoqueModel. Column
 * attributes tie each property to its result column name.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class BuscaDadosNovoItemWmsModel : PecItemEstoqueModel
    {
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Column("UNIDADE_MEDIDA")]
        public string UnidadeMedida { get; set; }

        /// <summary>
        /// MaxLength(15) caps the code at 15 characters only when the model is validated or mapped
        /// to a schema.
        /// </summary>
        [MaxLength(15), Column("COD_EAN_GTIN")]
        public string CodEanGtin { get; set; }

        //MEDIDA
        [Column("ALTURA_ITEM")]
        public double? AlturaItem { get; set; }
       
        [Column("LARGURA_ITEM")]
        public double? LarguraItem { get; set; }

        [Column("COMPRIMENTO_ITEM")]
        public double? ComprimentoItem { get; set; }

        /// <summary>
        /// Unlike the nullable dimensions above, PesoItem cannot hold null, so it is 0 when not
        /// set.
        /// </summary>
        [Column("PESO_ITEM")]
		public decimal PesoItem { get; set; }

        [Column("FATOR_CONVERSAO_MEDIDA")]
        public decimal? FatorConversaoMedida { get; set; }
        
        [Column("MULTIPLO_VENDA")]
        public decimal? MultiploVenda { get; set; }

        [Column("MARCA")]
        public string Marca { get; set; }

        [Column("QTD_RES_OFICINA")]
        public double QtdResOficina { get; set; }

    }

    public class BuscaDadosNovoItemWmsRequestModel
    {
        [Required, Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required, Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Both window ends are nullable, so a caller may omit either one.
        /// </summary>
        public DateTime? DataInicioWMS { get; set; }

        public DateTime? DataFimWMS { get; set; }

    }
}
