/*
 * Request with three Required keys, a PerguntaCancelarAtendimento string and a list of
 * ConsultaAtendimentoModel rows.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class RealizaCancelamentoAtendimentoRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public string PerguntaCancelarAtendimento { get; set; }
        /// <summary>
        /// Carries no attribute, so a null or empty list passes validation.
        /// </summary>
        public List<ConsultaAtendimentoModel> Atendimentos { get; set; }
    }
}
