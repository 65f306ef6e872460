/*
 * Adds a number and a selected amount to the title and duplicate data it inherits from
 * DadosTituloDuplicataModel.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class AdiantamentoModel : DadosTituloDuplicataModel
    {
        public int Numero { get; set; }

        public decimal ValorSelecionado { get; set; }
    }
}
