/*
 * Row models for the item table. RennotiaSgItemModel adds item values to the key fields it
 * inherits from RennotiaSgItemBaseModel. RennotiaSgItemUpdateModel builds one row that holds both
 * a current key and an original key. RennotiaSgItemEstruturaUpdateModel has two properties whose
 * types match that constructor's two parameters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// QtdOs and QtdSg are double while ValUnitario is decimal. C# has no implicit conversion
    /// between the two, so a product such as QtdSg * ValUnitario needs an explicit cast.
    /// </summary>
    public class RennotiaSgItemModel : RennotiaSgItemBaseModel
    {

        /// <summary>
        /// PECA_CAUSADORA, CHARACTER 
        /// </summary>
        [Column("PECA_CAUSADORA")]
        public char? PecaCausadora { get; set; }

        /// <summary>
        /// ITEM_ESTOQUE, INT(10)
        /// </summary>
        [Column("ITEM_ESTOQUE")]
        public int? ItemEstoque { get; set; }

        /// <summary>
        /// QTD_OS, DOUBLE PRECISION(17,3)
        /// </summary>
        [Column("QTD_OS")]
        public double? QtdOs { get; set; }

        /// <summary>
        /// QTD_SG, DOUBLE PRECISION(17,3)
        /// </summary>
        [Column("QTD_SG")]
        public double? QtdSg { get; set; }

        /// <summary>
        /// VAL_UNITARIO, DECIMAL(17,2)
        /// </summary>
        [Column("VAL_UNITARIO")]
        public decimal? ValUnitario { get; set; }
    }

    public class RennotiaSgItemUpdateModel : RennotiaSgItemModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalNroOs { get; set; }
        public int OriginalLinha { get; set; }
        public int OriginalSequencia { get; set; }

        /// <summary>
        /// The Original* properties are read only from registroOriginal, and the current keys and
        /// all item values only from registroBase. For example, Linha 3 in registroOriginal and 4
        /// in registroBase gives OriginalLinha 3 and Linha 4. A null argument throws
        /// NullReferenceException on its first read.
        /// </summary>
        public RennotiaSgItemUpdateModel(RennotiaSgItemModel registroBase, RennotiaSgItemBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalNroOs = registroOriginal.NroOs;
            this.NroOs = registroBase.NroOs;
            this.OriginalLinha = registroOriginal.Linha;
            this.Linha = registroBase.Linha;
            this.OriginalSequencia = registroOriginal.Sequencia;
            this.Sequencia = registroBase.Sequencia;
            this.PecaCausadora = registroBase.PecaCausadora;
            this.ItemEstoque = registroBase.ItemEstoque;
            this.QtdOs = registroBase.QtdOs;
            this.QtdSg = registroBase.QtdSg;
            this.ValUnitario = registroBase.ValUnitario;
        }
    }

    public class RennotiaSgItemEstruturaUpdateModel
    {
        public RennotiaSgItemModel NovosDadosRegistro { get; set; }

        public RennotiaSgItemBaseModel IdentificadorRegistro { get; set; }
    }
}
