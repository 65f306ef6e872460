/*
 * Defines parts requested on a check-in solicitation. A base key holds company, dealer, check-in
 * number and solicitation number, and a full record adds stock item, quantity, unit price and
 * deletion data. An update shape holds the original key beside the new values. Its constructor
 * copies values from registroBase and the company, dealer, check-in and solicitation keys from
 * registroOriginal, and the wrapper pairs new data with the key for a request.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace MelveLin.DTO.Models.Mobile
{
    public class MobCheckinPecaSolicitadaBaseModel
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
        /// 9999999999 does not fit an int, so this uses the double overload of Range; allowing ten
        /// digits is also why the property is a long.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("NRO_CHECKIN")]
        public long NroCheckin { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NRO_SOLICITACAO")]
        public int NroSolicitacao { get; set; }
    }
    public class MobCheckinPecaSolicitadaModel : MobCheckinPecaSolicitadaBaseModel
    {
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        [Required]
        [Column("VAL_UNITARIO")]
        public double ValUnitario { get; set; }

        [Column("KIT")]
        public int? Kit { get; set; }

        [Column("NRO_LANCAMENTO")]
        public int? NroLancamento { get; set; }

        /// <summary>
        /// Excluido, IdMotivoExclusao and DtaExclusao are all nullable, so a row can leave them
        /// unset.
        /// </summary>
        [Column("EXCLUIDO")]
        public char? Excluido { get; set; }

        [Column("ID_MOTIVO_EXCLUSAO")]
        public int? IdMotivoExclusao { get; set; }

        [Column("DTA_EXCLUSAO")]
        public DateTime? DtaExclusao { get; set; }
    }

    public class MobCheckinPecaSolicitadaUpdateModel : MobCheckinPecaSolicitadaModel
    {
        /// <summary>
        /// These hold the identifying values to match, while the inherited properties carry the
        /// values to write.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalNroCheckin { get; set; }
        public int OriginalNroSolicitacao { get; set; }
        public int OriginalItemEstoque { get; set; }

        /// <summary>
        /// Company, dealer, check-in and solicitation keys go from registroOriginal into the
        /// Original properties. Their new values, like every other column, come from registroBase,
        /// and a null argument throws at first use.
        /// </summary>
        public MobCheckinPecaSolicitadaUpdateModel(MobCheckinPecaSolicitadaModel registroBase, MobCheckinPecaSolicitadaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalNroCheckin = registroOriginal.NroCheckin;
            NroCheckin = registroBase.NroCheckin;

            OriginalNroSolicitacao = registroOriginal.NroSolicitacao;
            NroSolicitacao = registroBase.NroSolicitacao;

            OriginalItemEstoque = registroBase.ItemEstoque;
            ItemEstoque = registroBase.ItemEstoque;

            Quantidade = registroBase.Quantidade;
            ValUnitario = registroBase.ValUnitario;
            Kit = registroBase.Kit;
            NroLancamento = registroBase.NroLancamento;
            Excluido = registroBase.Excluido;
            IdMotivoExclusao = registroBase.IdMotivoExclusao;
            DtaExclusao = registroBase.DtaExclusao;
        }
    }

    public class MobCheckinPecaSolicitadaEstruturaUpdateModel
    {
        /// <summary>
        /// NovosDadosRegistro holds what to write and IdentificadorRegistro which row to change,
        /// matching the two parameters of the update constructor.
        /// </summary>
        public MobCheckinPecaSolicitadaModel NovosDadosRegistro { get; set; }
        public MobCheckinPecaSolicitadaBaseModel IdentificadorRegistro { get; set; }
    }
}
