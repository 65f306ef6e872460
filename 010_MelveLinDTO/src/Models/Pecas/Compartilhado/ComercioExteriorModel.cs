/*
 * Adds to the attendance identification a boarding state limited to two characters and a boarding
 * place limited to twenty.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class ComercioExteriorModel : DadosIdentificacaoAtendimentoModel
    {
        [MaxLength(2)]
        public string UfEmbarque { get; set; }

        [MaxLength(20)]
        public string LocalEmbarque { get; set; }
    }
}
