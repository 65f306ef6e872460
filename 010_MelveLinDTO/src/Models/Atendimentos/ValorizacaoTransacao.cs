/*
 * Pairs a char Value with a text Label, one option per instance.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Atendimentos
{
    public class ValorizacaoTransacao
    {
        public char Value { get; set; }

        public string Label { get; set; }
    }
}
