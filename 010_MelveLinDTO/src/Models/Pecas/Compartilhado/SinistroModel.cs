/*
 * Adds a claim identifier of up to 30 characters and a plate of up to seven.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class SinistroModel : DadosIdentificacaoAtendimentoModel
    {
        [MaxLength(30)]
        public string Sinistro { get; set; }

        [MaxLength(7)]
        public string PlacaSinistro { get; set; }
    }
}
