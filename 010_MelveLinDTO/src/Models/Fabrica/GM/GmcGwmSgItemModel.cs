/*
 * Holds item records keyed in part by CodigoBac, Lancamento and Sequencia. The update model takes
 * two records and copies the key fields of one into its Original* properties and every field of
 * the other into its own properties, so the old key and the new values travel together. The
 * structure model holds the same pair of inputs as nullable properties. The request and response
 * models look up an item by key and return its quantity, stock item and prices.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.GM
{
    /// <summary>
    /// There is no parameterless constructor, so an instance can only be built from two records.
    /// Passing null for either record throws as soon as the constructor reads that record's first
    /// property.
    /// </summary>
    public class GmcGwmSgItemUpdateModel: GmcGwmSgItemModel
    {
        public Int32 OriginalEmpresa { get; set; }
        public Int32 OriginalRevenda { get; set; }
        public Int32 OriginalNroOs { get; set; }
        public String OriginalCodigoBac { get; set; }
        public Int32 OriginalLancamento { get; set; }
        public Int32 OriginalSequencia { get; set; }

        /// <summary>
        /// Key values come from registroOriginal, and every value, the key included, comes from
        /// registroBase. With Empresa 1 in the original and 2 in the base, OriginalEmpresa ends up
        /// 1 and Empresa ends up 2.
        /// </summary>
        public GmcGwmSgItemUpdateModel(GmcGwmSgItemModel registroBase, GmcGwmSgItemBaseModel registroOriginal) 
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;

            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;

            this.OriginalNroOs = registroOriginal.NroOs;
            this.NroOs = registroBase.NroOs;

            this.OriginalCodigoBac = registroOriginal.CodigoBac;
            this.CodigoBac = registroBase.CodigoBac;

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
            this.TipoAquisicaoPeca = registroBase.TipoAquisicaoPeca;
            this.DescServico = registroBase.DescServico;
        }
    }

    public class GmcGwmSgItemEstruturaUpdateModel
    {
        /// <summary>
        /// Both properties may be null, and the update model's constructor reads both of its
        /// arguments, so each needs a null check before they are passed there.
        /// </summary>
        public GmcGwmSgItemModel? NovosDadosRegistro { get; set; }
        public GmcGwmSgItemBaseModel? IdentificadorRegistro { get; set; }

        public GmcGwmSgItemEstruturaUpdateModel()
        {
        }
    }

    public class ObterConSgItemRequestModel
    {
        /// <summary>
        /// Each Range bound matches the digit count in its message: 999999 is the largest six-digit
        /// value, so 1000000 fails. Required never fails on a non-nullable int, because an int
        /// always has a value.
        /// </summary>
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
        [Column("CODIGO_BAC")]
        [MaxLength(11)]
        public string CodigoBac { get; set; }

        [Required]
        [Column("LANCAMENTO")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Lancamento { get; set; }
    }

    public class ObterConSgItemResponseModel
    {
        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int? ItemEstoque { get; set; }

        /// <summary>
        /// This price is a double, while the other prices are decimal. C# has no implicit
        /// conversion between the two, so combining them needs a cast.
        /// </summary>
        public double? PrecoPublicoAtual { get; set; }

        [Column("PRECO_GARANTIA")]
        public decimal PrecoGarantia { get; set; }

        [Column("PRECO_A_VISTA")]
        public decimal? PrecoAVista { get; set; }

    }
}
