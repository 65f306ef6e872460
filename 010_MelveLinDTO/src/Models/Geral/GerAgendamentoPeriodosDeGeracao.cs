/*
 * A period code of at most two characters, paired with its description.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAgendamentoPeriodosDeGeracao
    {
        [MaxLength(2)]
        public string Periodo { get; set; }

        public string Descricao { get; set; }
    }

}
