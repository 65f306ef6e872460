/*
 * Reduced payment form view that holds only a code and a description.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class FormaPagamentoTransfSimplificada
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
