/*
 * Three small DTOs, of which only the Situacao pair carries validation.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornaDadosVeiSituacaoDestino
    {
        /// <summary>
        /// Required rejects null and empty strings by default, and MaxLength(2) rejects three or
        /// more characters, so "AB" passes and "ABC" fails.
        /// </summary>
        [Required]
        [MaxLength(2)]
        public string Situacao { get; set; }

        [Required]
        [MaxLength(2)]
        public string SituacaoDestino { get; set; }
    }

    public class SelRegistroGridSituacao
    {
        public int Empresa { get; set; }

        public string Selecionados { get; set; }
    }

    public class RetornaDadosParaGrid
    {
        public string SituacaoFinal { get; set; }
    }
}
