/*
 * Describes a tele-sales parameter record for one Empresa and Revenda. TelParametroBaseModel holds
 * the key, TelParametroModel adds the settings and a payment list, and TelParametroUpdateModel
 * merges new settings with the record's previous key. DataAnnotations attributes mark required
 * fields, digit limits and text lengths for validation, and Column names the database column for
 * each property.
 */
using MelveLin.Utils.Model;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Televendas
{
    public class TelParametroBaseModel
    {
        /// <summary>
        /// Range 0 to 999999 limits the code to six digits: 1000000 fails with the given message,
        /// as does any negative code.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    public class TelParametroModel : TelParametroBaseModel
    {
        [Required]
        [Column("TELE_ATENDIMENTO_ATIVO")]
        public char TeleAtendimentoAtivo { get; set; }

        [Required]
        [Column("TIPO_ATENDIMENTO")]
        public char TipoAtendimento { get; set; }

        /// <summary>
        /// The upper bound 9999999999 is above int.MaxValue, so only a long property can reach it.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("TIPO_CONTATO")]
        public long TipoContato { get; set; }

        [Column("SUB_TIPO_CONTATO_BALCAO")]
        public long? SubTipoContatoBalcao { get; set; }

        [Column("SUB_TIPO_CONTATO_OFICINA")]
        public long? SubTipoContatoOficina { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("FORMA_CONTATO")]
        public int FormaContato { get; set; }

        /// <summary>
        /// MaxLength(500) caps the text at 500 characters. Filiais is optional, unlike
        /// WhatsappMsgFechamento below, which is also Required.
        /// </summary>
        [MaxLength(500)]
        [Column("FILIAIS")]
        public string Filiais { get; set; }

        [Required]
        [MaxLength(500)]
        [Column("WHATSAPP_MSG_FECHAMENTO")]
        public string WhatsappMsgFechamento { get; set; }

        [Column("OPCAO_CUSTO")]
        public char? OpcaoCusto { get; set; }

        /// <summary>
        /// Carries no Column attribute; each payment entry repeats Empresa and Revenda itself.
        /// </summary>
        public List<TelParametroPagamentoModel> Pagamentos { get; set; }
    }
    public class TelParametroUpdateModel : TelParametroModel
    {
        /// <summary>
        /// Holds the record's key before the change, taken from registroOriginal, while Empresa and
        /// Revenda hold the new key from registroBase; when the key changes, both are kept.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Copies every scalar setting from registroBase and the old key from registroOriginal;
        /// both arguments are dereferenced, so neither may be null.
        /// </summary>
        public TelParametroUpdateModel(TelParametroModel registroBase, TelParametroBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            TeleAtendimentoAtivo = registroBase.TeleAtendimentoAtivo;
            TipoAtendimento = registroBase.TipoAtendimento;
            TipoContato = registroBase.TipoContato;
            SubTipoContatoBalcao = registroBase.SubTipoContatoBalcao;
            SubTipoContatoOficina = registroBase.SubTipoContatoOficina;
            FormaContato = registroBase.FormaContato;
            Filiais = registroBase.Filiais;
            WhatsappMsgFechamento = registroBase.WhatsappMsgFechamento;
            OpcaoCusto = registroBase.OpcaoCusto;
        }
    }
}
