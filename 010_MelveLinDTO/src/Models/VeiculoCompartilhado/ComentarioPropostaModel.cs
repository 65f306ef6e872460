/*
 * Identifies one proposal by its required Empresa, Revenda and Proposta keys and carries free
 * Comentarios text to record against it.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ComentarioPropostaModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Proposta { get; set; }
        /// <summary>
        /// No length limit is set here, unlike ConsultaPropostaResult.Comentarios, which is capped
        /// at 200 characters.
        /// </summary>
        public string Comentarios { get; set; }
    }
}
