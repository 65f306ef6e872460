/*
 * Models an item row keyed by Empresa, Revenda, NroOs, NumeroDn, Lancamento and Sequencia, with an
 * item model that adds values to that key. The update model copies the key of one record into its
 * Original* properties and all fields of another into its own, so the old key and the new data
 * arrive together. The structure model holds that pair as nullable properties. Separate request
 * and response models look up an item by key and return its quantity and prices, and a last model
 * takes three optional key parts.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.GM
{
    /// <summary>
    /// Each Range upper bound is the largest number with the digit count named in its message, for
    /// example 99 for two digits. Required adds nothing on these ints, because a value type is
    /// never null.
    /// </summary>
    public class GmcSgItemBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Column("NRO_OS")]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        [Required]
        [Column("NUMERO_DN")]
        [MaxLength(6)]
        public string NumeroDn { get; set; }

        [Required]
        [Column("LANCAMENTO")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Lancamento { get; set; }

        [Required]
        [Column("SEQUENCIA")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Sequencia { get; set; }
    }
    public class GmcSgItemModel : GmcSgItemBaseModel
    {
        [Required]
        [Column("COM_ENGENHARIA")]
        public char ComEngenharia { get; set; }

        [Required]
        [Column("LCTO_PS")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int LctoPs { get; set; }

        [Required]
        [Column("VAL_LANCAMENTO")]
        public decimal ValLancamento { get; set; }

        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int? ItemEstoque { get; set; }

        [Column("SERVICO")]
        public int? Servico { get; set; }
    }

    /// <summary>
    /// Can only be built from two records, and reading either argument's properties throws if that
    /// argument is null.
    /// </summary>
    public class GmcSgItemUpdateModel : GmcSgItemModel
    {
        public Int32 OriginalEmpresa { get; set; }
        public Int32 OriginalRevenda { get; set; }
        public Int32 OriginalNroOs { get; set; }
        public String OriginalNumeroDn { get; set; }
        public Int32 OriginalLancamento { get; set; }
        public Int32 OriginalSequencia { get; set; }

        /// <summary>
        /// With NumeroDn "A" in registroOriginal and "B" in registroBase, OriginalNumeroDn becomes
        /// "A" and NumeroDn becomes "B". Non-key fields come from registroBase only.
        /// </summary>
        public GmcSgItemUpdateModel(GmcSgItemModel registroBase, GmcSgItemBaseModel registroOriginal) 
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;

            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;

            this.OriginalNroOs = registroOriginal.NroOs;
            this.NroOs = registroBase.NroOs;

            this.OriginalNumeroDn = registroOriginal.NumeroDn;
            this.NumeroDn = registroBase.NumeroDn;

            this.OriginalLancamento = registroOriginal.Lancamento;
            this.Lancamento = registroBase.Lancamento;

            this.OriginalSequencia = registroOriginal.Sequencia;
            this.Sequencia = registroBase.Sequencia;

            this.ComEngenharia = registroBase.ComEngenharia;
            this.LctoPs = registroBase.LctoPs;
            this.ValLancamento = registroBase.ValLancamento;
            this.Quantidade = registroBase.Quantidade;
            this.ItemEstoque = registroBase.ItemEstoque;
            this.Servico = registroBase.Servico;
        }
    }

    public class GmcSgItemEstruturaUpdateModel
    {
        /// <summary>
        /// Both may be null, and the update model's constructor reads both of its arguments, so
        /// they need a null check before that call.
        /// </summary>
        public GmcSgItemModel? NovosDadosRegistro { get; set; }
        public GmcSgItemBaseModel? IdentificadorRegistro { get; set; }

        public GmcSgItemEstruturaUpdateModel()
        {
        }
    }

    public class ObterGmcConSgItemRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Column("NRO_OS")]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        [Required]
        [Column("NUMERO_DN")]
        [MaxLength(11)]
        public string NumeroDn { get; set; }

        [Required]
        [Column("LANCAMENTO")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Lancamento { get; set; }
    }
    
    public class ObterGmcConSgItemResponseModel
    {
        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int? ItemEstoque { get; set; }

        /// <summary>
        /// A double, unlike the decimal prices beside it, so mixing them in arithmetic needs an
        /// explicit cast.
        /// </summary>
        public double? PrecoPublicoAtual { get; set; }

        [Column("PRECO_GARANTIA")]
        public decimal PrecoGarantia { get; set; }

        [Column("PRECO_A_VISTA")]
        public decimal? PrecoAVista { get; set; }
    }

    /// <summary>
    /// All three fields are nullable and carry no validation attributes, so any of them may be
    /// absent.
    /// </summary>
    public class ValidaParametrosRequestModel
    {
        [Column("EMPRESA")]
        public Int32? Empresa { get; set; }

        [Column("REVENDA")]
        public Int32? Revenda { get; set; }

        [Column("NRO_OS")]
        public Int32? NroOs { get; set; }
    }
}
