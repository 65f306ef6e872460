/*
 * Parameter and result models for querying CRM contacts per Usuario for one Origem over a period.
 * CacContatoVendedorPorOrigemParametrosModel extends CacContatoSituacaoPorOrigemParametrosModel,
 * so both queries share Empresa, Revenda, the period bounds and Origem. The first result type
 * holds nullable per-situation totals for each user. The second holds one contact row with phone,
 * situation and providencia details.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class CacContatoSituacaoPorOrigemParametrosModel
    {
        /* EMPRESA */
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
        public int Empresa { get; set; }
        /* REVENDA */
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// No validation attributes on the period bounds; when unset they are DateTime.MinValue.
        /// </summary>
        public DateTime PeriodoInicial { get; set; }
        public DateTime PeriodoFinal { get; set; }
        /* ORIGEM */
        public char Origem { get; set; }
    }

    public class CacContatoSituacaoPorOrigemResult
    {
        /* USUARIO */
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }
        /* NOME */
        [MaxLength(40)]
        public string Nome { get; set; }
        /// <summary>
        /// Nullable totals, so a null value stays distinct from a count of zero.
        /// </summary>
        public int? Total { get; set; }
        public int? Aberto { get; set; }
        public int? Fechado { get; set; }
        public int? Suspenso { get; set; }
    }

    public class CacContatoVendedorPorOrigemParametrosModel : CacContatoSituacaoPorOrigemParametrosModel
    {
        public int Providencia { get; set; }
        /// <summary>
        /// Plain bools, both false when not sent.
        /// </summary>
        public bool SituacaoAberta { get; set; }
        public bool SituacaoFechada { get; set; }

        /// <summary>
        /// JsonIgnore keeps InSituacao out of Newtonsoft.Json reading and writing, so a request
        /// body cannot fill it and it can only be set in code; it is null until assigned.
        /// </summary>
        [JsonIgnore]
        public List<string> InSituacao { get; set; }
        /// <summary>
        /// Nullable, so null is distinct from user 0, whereas Providencia defaults to 0 when
        /// absent.
        /// </summary>
        public int? UsuarioContato { get; set; }
    }

    /// <summary>
    /// Ddd1 and Telefone1 are nullable, so a missing phone comes through as null rather than 0.
    /// Required on DtaContato and Situacao never fails, because neither type can be null.
    /// </summary>
    public class CacContatoVendedorPorOrigemResult
    {
        /* USUARIO */
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }
        /* NOME */
        [MaxLength(40)]
        public string NomeUsuario { get; set; }
        /* CONTATO */
        [Required]
        [Range((double)0, (double)9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public Int64 Contato { get; set; }
        /* NOME */
        [Required]
        [MaxLength(70)]
        public string Nome { get; set; }
        /* DTA_CONTATO */
        [Required]
        public DateTime DtaContato { get; set; }
        /* DDD1 */
        public int? Ddd1 { get; set; }
        /* TELEFONE1 */
        public Int64? Telefone1 { get; set; }
        /* SITUACAO */
        [Required]
        public char Situacao { get; set; }
        /* DES_MOTIVO */
        [MaxLength(30)]
        public string DesMotivo { get; set; }
        /* DES_PROVIDENCIA */
        [MaxLength(2000)]
        public string DesProvidencia { get; set; }
        /* DTA_PROVIDENCIA */
        public DateTime? DtaProvidencia { get; set; }
    }
}
