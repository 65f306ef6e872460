/*
 * Queue models for processing requests. GerFilaProcessoModel is the entry, with the DLL and
 * function to run, a status, timestamps, user and error text. GerFilaProcessoItemModel holds the
 * request and response JSON and a file, linked by IdGerFilaProcesso. idProcesso carries just an
 * Id.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Claims;

namespace MelveLin.DTO.Models.Geral.RelatoriosApollo
{
    public class GerFilaProcessoModel
    {
        /// <summary>
        /// An int always holds a value, so an unset Id reads as 0.
        /// </summary>
        [Required]
        public int Id { get; set; }
        [Required]
        [StringLength(100)]
        public string NomeDll { get; set; }
        [Required]
        [StringLength(100)]
        public string NomeFuncao { get; set; }
        public DateTime DataSolicitacao { get; set; }
        /// <summary>
        /// Nullable, so an entry not yet run has no DataExecucao, while DataSolicitacao always
        /// holds a value.
        /// </summary>
        public DateTime? DataExecucao { get; set; }
        /// <summary>
        /// StringLength and the pattern together allow only a single letter from P, C or E.
        /// </summary>
        [Required]
        [StringLength(1,ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[PCE]",ErrorMessage = "Apenas as letras P,C ou E são permitidas(P-> Pendente, C-> Concluido, E-> Erro).")]
        public string Status { get; set; }
        [Required]
        public int Usuario { get; set; }
        public GerFilaProcessoItemModel Item { get; set; }
        [StringLength(100)]
        public string NomeRelatorio { get; set; }
        [StringLength(50)]
        public string NomeStatus { get; set; }
        /// <summary>
        /// Error text longer than 2000 characters fails validation.
        /// </summary>
        [StringLength(2000)]
        public string Erro { get; set; }
        [StringLength(100)]
        public string NomeUsuario { get; set; }
        /// <summary>
        /// No length limit, unlike the other text fields.
        /// </summary>
        public string ParametroRelatorio { get; set; }

    }
    public class GerFilaProcessoItemModel
    {
        [Required]
        public int Id { get; set; }
        [Required]
        public int IdGerFilaProcesso { get; set; }
        public string JsonSolicitacao { get; set; }
        public string JsonResposta { get; set; }

        public string Arquivo { get; set; }

    }
    public class idProcesso
    {
        public int Id { get; set; }
    }
}
