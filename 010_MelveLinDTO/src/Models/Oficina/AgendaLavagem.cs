/*
 * Data shapes for OfiAgendaLavagem schedule records, keyed by Empresa, Revenda, Vendedor and
 * DtaAgendamento, with Range limits that cap each number's digits. The base model holds that
 * four-part key, and the full model adds Chassi and a one-character Situacao. The update model
 * keeps the old key in Original* properties beside the new values, so a key field itself can be
 * given a new value. OfiAgendaLavagemEstruturaUpdateModel carries the new data and the identifier
 * as two objects whose types match that constructor's parameters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiAgendaLavagemBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("VENDEDOR")]
        public int Vendedor { get; set; }

        [Required]
        [Column("DTA_AGENDAMENTO")]
        public DateTime DtaAgendamento { get; set; }
    }

    public class OfiAgendaLavagemModel : OfiAgendaLavagemBaseModel
    {
        [Required]
        [MaxLength(17)]
        [Column("CHASSI")]
        public string Chassi { get; set; }

        [Required]        
        [Column("SITUACAO")]
        public char Situacao { get; set; }
    }

    public class OfiAgendaLavagemUpdateModel : OfiAgendaLavagemModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalRevenda { get; set; }

        public int OriginalVendedor { get; set; }

        public DateTime OriginalDtaAgendamento { get; set; }

        /// <summary>
        /// Each key field is copied twice: the Original* value from registroOriginal and the plain
        /// one from registroBase. Moving a record from Vendedor 12 to 15, for example, yields
        /// OriginalVendedor 12 and Vendedor 15. Chassi and Situacao are read from registroBase
        /// only.
        /// </summary>
        public OfiAgendaLavagemUpdateModel(OfiAgendaLavagemModel registroBase, OfiAgendaLavagemBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalVendedor = registroOriginal.Vendedor;
            Vendedor = registroBase.Vendedor;

            OriginalDtaAgendamento = registroOriginal.DtaAgendamento;
            DtaAgendamento = registroBase.DtaAgendamento;

            Chassi = registroBase.Chassi;
            Situacao = registroBase.Situacao;
        }
    }

    public class OfiAgendaLavagemEstruturaUpdateModel
    {
        public OfiAgendaLavagemModel NovosDadosRegistro { get; set; }

        public OfiAgendaLavagemBaseModel IdentificadorRegistro { get; set; }
    }

    /// <summary>
    /// Has the same Empresa, Revenda and date fields as the base model, without Vendedor and with
    /// Chassi added. DtaAgendamento is nullable here, so [Required] rejects a missing date instead
    /// of letting it default to DateTime.MinValue.
    /// </summary>
    public class OfiAgendaLavagemTorreControleRequest
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("DTA_AGENDAMENTO")]
        public DateTime? DtaAgendamento { get; set; }

        [Required]
        [MaxLength(17)]
        [Column("CHASSI")]
        public string Chassi { get; set; }
    }
}
