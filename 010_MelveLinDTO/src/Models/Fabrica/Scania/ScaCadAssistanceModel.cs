/*
 * Holds validated data for assistance registrations. ScaCadAssistanceModel adds company, dealer,
 * customer, flag, value, status and date columns to the key held in ScaCadAssistanceBaseModel. A
 * change travels as ScaCadAssistanceEstruturaUpdateModel, which pairs the new values with the
 * identifier of the record being changed. ScaCadAssistanceUpdateModel is built from exactly those
 * two parts and keeps the old key beside the new one.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadAssistanceModel : ScaCadAssistanceBaseModel
    {

        /// <summary>
        /// Required can't reject an int because it always has a value, so Range is what limits it:
        /// 1000000 fails.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("ID_CLIENTE")]
        public int IdCliente { get; set; }

        /// <summary>
        /// Nullable, so null skips Range; when a value is set it must be between 0 and 99.
        /// </summary>
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA_RESP")]
        public int? RevendaResp { get; set; }

        /// <summary>
        /// The regex must match the whole string form of the char, so only uppercase N or S pass.
        /// An unset char ('\0') becomes a one-character string that matches neither, so it is
        /// rejected.
        /// </summary>
        [Required]
        [RegularExpression("[NS]", ErrorMessage = "N -> Não, S -> Sim")]
        [Column("GOP_CONSULTA")]
        public char GopConsulta { get; set; }

        [Required]
        [RegularExpression("[NS]", ErrorMessage = "N -> Não, S -> Sim")]
        [Column("GOP_LBRANCA")]
        public char GopLbranca { get; set; }

        [Required]
        [RegularExpression("[NS]", ErrorMessage = "N -> Não, S -> Sim")]
        [Column("GOP_LBRANCA_EXPEDIENTE")]
        public char GopLbrancaExpediente { get; set; }

        /// <summary>
        /// Bounds a double, so 99999999.99 passes and 100000000 fails; null skips the check.
        /// </summary>
        [Range(0, 99999999.99, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("VALOR_ADICIONAL")]
        public double? ValorAdicional { get; set; }

        [Column("DTA_VALIDADE")]
        public DateTime? DtaValidade { get; set; }

        [Required]
        [RegularExpression("[AI]", ErrorMessage = "A -> Ativo, I -> Inativo")]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Column("DTA_ATUALIZA_SCANIA")]
        public DateTime? DtaAtualizaScania { get; set; }

        [Required]
        [Column("DTA_ALTERACAO")]
        public DateTime DtaAlteracao { get; set; }

        [Column("DTA_INATIVACAO")]
        public DateTime? DtaInativacao { get; set; }
    }

    public class ScaCadAssistanceUpdateModel : ScaCadAssistanceModel
    {
        public int OriginalIdAssistance { get; set; }

        /// <summary>
        /// Copies every column from registroBase and only the key from registroOriginal. With an
        /// original IdAssistance of 5 and a new one of 7, OriginalIdAssistance is 5 and
        /// IdAssistance is 7. A null argument throws NullReferenceException.
        /// </summary>
        public ScaCadAssistanceUpdateModel(ScaCadAssistanceModel registroBase, ScaCadAssistanceBaseModel registroOriginal)
        {
            this.OriginalIdAssistance = registroOriginal.IdAssistance;
            base.IdAssistance = registroBase.IdAssistance;
            base.Empresa = registroBase.Empresa;
            base.Revenda = registroBase.Revenda;
            base.IdCliente = registroBase.IdCliente;
            base.RevendaResp = registroBase.RevendaResp;
            base.GopConsulta = registroBase.GopConsulta;
            base.GopLbranca = registroBase.GopLbranca;
            base.GopLbrancaExpediente = registroBase.GopLbrancaExpediente;
            base.ValorAdicional = registroBase.ValorAdicional;
            base.DtaValidade = registroBase.DtaValidade;
            base.Situacao = registroBase.Situacao;
            base.DtaAtualizaScania = registroBase.DtaAtualizaScania;
            base.DtaAlteracao = registroBase.DtaAlteracao;
            base.DtaInativacao = registroBase.DtaInativacao;
        }
    }

    public class ScaCadAssistanceEstruturaUpdateModel
    {
        public ScaCadAssistanceModel NovosDadosRegistro { get; set; } = null!;
        public ScaCadAssistanceBaseModel IdentificadorRegistro { get; set; } = null!;
    }
}
