/*
 * Describes a GerAlertaProduto record in three layers: a base with the Id key, a full model with
 * column-mapped fields and digit-count ranges, and an update model. The update model's constructor
 * combines a full model with a base model that carries the original Id.
 * GerAlertaProdutoEstruturaUpdateModel pairs the new data with that identifier as properties.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class GerAlertaProdutoBaseModel
    {
        /// <summary>
        /// 999999999999 is a long literal, so this selects the double overload of Range. Ids from 0
        /// up to twelve nines pass, and any negative Id fails.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = $"Campo pode ter no máximo de 12 digitos")]
        [Column("ID")]
        public long Id { get; set; }
    }

    public class GerAlertaProdutoModel : GerAlertaProdutoBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = $"Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// A Revenda of 100 fails this range while 99 passes. As with the other int fields,
        /// Required adds nothing, since an int is never null.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = $"Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = $"Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = $"Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        [Column("DTA_INCLUSAO")]
        public DateTime? DtaInclusao { get; set; }

        [Column("DTA_CONCLUSAO")]
        public DateTime? DtaConclusao { get; set; }

        [Column("STATUS")]
        public char? Status { get; set; }

        [Column("ATENDEU_ALERTA")]
        public char? AtendeuAlerta { get; set; }
    }

    public class GerAlertaProdutoUpdateModel : GerAlertaProdutoModel
    {
        public long OriginalId { get; set; }

        public GerAlertaProdutoUpdateModel(GerAlertaProdutoModel registroBase, GerAlertaProdutoBaseModel registroOriginal)
        {
            // Id may differ from OriginalId, which keeps the key the record had before the change.
            // All other fields come only from registroBase.
            OriginalId = registroOriginal.Id;
            Id = registroBase.Id;

            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Usuario = registroBase.Usuario;
            ItemEstoque = registroBase.ItemEstoque;
            DtaInclusao = registroBase.DtaInclusao;
            DtaConclusao = registroBase.DtaConclusao;
            Status = registroBase.Status;
            AtendeuAlerta = registroBase.AtendeuAlerta;
        }
    }

    public class GerAlertaProdutoEstruturaUpdateModel
    {
        public GerAlertaProdutoModel NovosDadosRegistro { get; set; }
        public GerAlertaProdutoBaseModel IdentificadorRegistro { get; set; }
    }
}
