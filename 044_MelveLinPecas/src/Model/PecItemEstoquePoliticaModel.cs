/*
 * Policy value of one stock item under one Politica number, with ColumnAttribute naming the
 * EMPRESA, ITEM_ESTOQUE, POLITICA and VALOR_POLITICA columns. The update model is built by copying
 * an existing record. The structure model pairs the new data with an identifier typed as the empty
 * base class.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.Pecas.Model
{
    public class PecItemEstoquePoliticaModel : PecItemEstoquePoliticaBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Required]
        [Column("POLITICA")]
        public int Politica { get; set; }

        /// <summary>
        /// ValorPolitica is nullable but marked Required, so a null value fails validation while 0
        /// passes.
        /// </summary>
        [Required]
        [Column("VALOR_POLITICA")]
        public double? ValorPolitica { get; set; }
    }

    public class PecItemEstoquePoliticaUpdateModel : PecItemEstoquePoliticaModel
    {
        /// <summary>
        /// Copies all four values from an existing record, so an update starts from that record's
        /// current values; every copied member is a value type, so later changes to either object
        /// leave the other unchanged.
        /// </summary>
        public PecItemEstoquePoliticaUpdateModel(PecItemEstoquePoliticaModel registroBase)
        {
            Empresa = registroBase.Empresa;
            ItemEstoque = registroBase.ItemEstoque;
            Politica = registroBase.Politica;
            ValorPolitica = registroBase.ValorPolitica;
        }
    }

    public class PecItemEstoquePoliticaEstruturaUpdateModel
    {
        public PecItemEstoquePoliticaModel NovosDadosRegistro { get; set; }
        /// <summary>
        /// Typed as the empty base class, so any derived model, PecItemEstoquePoliticaModel
        /// included, can be assigned as the identifier.
        /// </summary>
        public PecItemEstoquePoliticaBaseModel IdentificadorRegistro { get; set; }
    }
}
