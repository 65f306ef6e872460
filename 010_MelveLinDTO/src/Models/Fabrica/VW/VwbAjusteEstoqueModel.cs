/*
 * Stock-adjustment record models checked by data annotations and tied to column names. The base
 * model holds the five key fields, the full model adds the quantity and transmission fields, and
 * the update model carries the new values beside the old key. The structure model's two properties
 * have the same types as the update constructor's two parameters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbAjusteEstoqueBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Range caps each key number by digit count: ItemEstoque accepts 0 through 9999999, so
        /// 10000000 (eight digits) or -1 is rejected with the message shown.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Required]
        [Column("DTA_DIGITACAO")]
        public DateTime DtaDigitacao { get; set; }

        [Required]
        [Column("TIPO_AJUSTE")]
        public char TipoAjuste { get; set; }
    }

    public class VwbAjusteEstoqueModel : VwbAjusteEstoqueBaseModel
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("QTD_PECA")]
        public int QtdPeca { get; set; }

        [Column("DTA_TRANSMISSAO")]
        public DateTime? DtaTransmissao { get; set; }

        [Column("NUM_TRANSMISSAO")]
        public int? NumTransmissao { get; set; }

        [Column("INCLUIDO")]
        public char? Incluido { get; set; }
    }

    /// <summary>
    /// Inherited properties hold the new values and the Original* properties hold the previous key,
    /// so the key may change within one update, e.g. a changed TipoAjuste keeps its old code in
    /// OriginalTipoAjuste.
    /// </summary>
    public class VwbAjusteEstoqueUpdateModel : VwbAjusteEstoqueModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalItemEstoque { get; set; }
        public DateTime OriginalDtaDigitacao { get; set; }
        public char OriginalTipoAjuste { get; set; }

        /// <summary>
        /// Reads only the five key fields from registroOriginal, so a full model passed there has
        /// its other fields ignored; every non-key value comes from registroBase. Both arguments
        /// are read without checks, so a null throws NullReferenceException.
        /// </summary>
        public VwbAjusteEstoqueUpdateModel(VwbAjusteEstoqueModel registroBase, VwbAjusteEstoqueBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalItemEstoque = registroOriginal.ItemEstoque;
            ItemEstoque = registroBase.ItemEstoque;

            OriginalDtaDigitacao = registroOriginal.DtaDigitacao;
            DtaDigitacao = registroBase.DtaDigitacao;

            OriginalTipoAjuste = registroOriginal.TipoAjuste;
            TipoAjuste = registroBase.TipoAjuste;

            QtdPeca = registroBase.QtdPeca;
            DtaTransmissao = registroBase.DtaTransmissao;
            NumTransmissao = registroBase.NumTransmissao;
            Incluido = registroBase.Incluido;
        }
    }

    /// <summary>
    /// Both properties are nullable, so they must be checked before being passed to the update
    /// constructor.
    /// </summary>
    public class VwbAjusteEstoqueEstruturaUpdateModel
    {
        public VwbAjusteEstoqueModel? NovosDadosRegistro { get; set; }
        public VwbAjusteEstoqueBaseModel? IdentificadorRegistro { get; set; }
    }
}
