/*
 * Models for GestaoQuadro mapping. GestaoQuadroMapeamentoItemTotalModel is a flat row with a
 * contact, service value, scheduling data and an order number. The two parameter classes are
 * identical bundles of a GestaoQuadroMapeamentoRequest, a GestaoQuadroMapeamentoItem and several
 * SQL fragment strings. These classes only carry their pieces; nothing in them combines or checks
 * the SQL text.
 */
using MelveLin.DTO.Models.Oficina;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Each property maps to the column named in its Column attribute, and each Range caps a digit
    /// count; for example, NroOs 10000000 exceeds the 7-digit bound.
    /// </summary>
    public class GestaoQuadroMapeamentoItemTotalModel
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
        [Range((double)0, (double)9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public Int64 Contato { get; set; }
        /// <summary>
        /// Required with MaxLength(70) rejects a null or empty value and a 71-character one.
        /// </summary>
        [Required]
        [MaxLength(70)]
        [Column("NOME")]
        public string Cliente { get; set; }
        [Required]
        [Column("DTA_CONTATO")]
        public DateTime DtaContato { get; set; }
        [Required]
        [Column("SITUACAO")]
        public string Situacao { get; set; }
        /// <summary>
        /// Nullable, unlike DtaContato, so a row may have no DTA_FECHAMENTO.
        /// </summary>
        [Column("DTA_FECHAMENTO")]
        public DateTime? DtaFechamento { get; set; }
        [Required]
        [MaxLength(30)]
        [Column("DES_MOTIVO")]
        public string Motivo { get; set; }
        /// <summary>
        /// Decimal keeps VAL_SERVICO exact; Required never fails on it, as a decimal cannot be
        /// null.
        /// </summary>
        [Required]
        [Column("VAL_SERVICO")]
        public Decimal Valor { get; set; }
        [MaxLength(40)]
        [Column("DES_REVISAO_SERVICO")]
        public string DesRevisaoServico { get; set; }
        [Required]
        [Column("ATIVO_PASSIVO")]
        public char AtivoPassivo { get; set; }
        [MaxLength(40)]
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("DTA_AGENDAMENTO")]
        public DateTime? DtaAgendamento { get; set; }
        /// <summary>
        /// Takes the STATUS column, capped at 2 characters.
        /// </summary>
        [MaxLength(2)]
        [Column("STATUS")]
        public string Compareceu { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }
        /// <summary>
        /// Optional, with no Required, and at most 17 characters.
        /// </summary>
        [MaxLength(17)]
        [Column("CHASSI")]
        public string Chassi { get; set; }
    }

    public class GerarDadosMapeamentoSqlLigacoesNaoProdutivas005Parametros
    {
        /// <summary>
        /// Request and ResponseItem are references, so both stay null until assigned.
        /// </summary>
        public GestaoQuadroMapeamentoRequest Request { get; set; }
        public GestaoQuadroMapeamentoItem ResponseItem { get; set; }
        /// <summary>
        /// SQL fragments are passed as plain strings; each is null unless set.
        /// </summary>
        public string SqlUsuariosCC { get; set; }
        public string SqlUsuariosProv { get; set; }
        public string SqlGeralCampanhaCCDtaFechamento { get; set; }
        public string SqlGeralCampanhaProv { get; set; }
        public string SqlCamposBasico { get; set; }
        public string SqlWhereBasico { get; set; }
    }

    /// <summary>
    /// Same as the previous parameter set.
    /// </summary>
    public class GerarDadosMapeamentoSqlEventosDescartados002Parametros
    {
        public GestaoQuadroMapeamentoRequest Request { get; set; }
        public GestaoQuadroMapeamentoItem ResponseItem { get; set; }
        public string SqlUsuariosCC { get; set; }
        public string SqlUsuariosProv { get; set; }
        public string SqlGeralCampanhaCCDtaFechamento { get; set; }
        public string SqlGeralCampanhaProv { get; set; }
        public string SqlCamposBasico { get; set; }
        public string SqlWhereBasico { get; set; }
    }
}
