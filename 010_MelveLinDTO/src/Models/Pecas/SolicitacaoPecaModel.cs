/*
 * Holds one part request: a contact, an optional service order, a quantity, an order, a status
 * character, the last change, a note, a counter, and a user's code and name.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class SolicitacaoPecaModel
    {
        public long Contato { get; set; }

        public int? NumeroOs { get; set; }

        public double Quantidade { get; set; }

        public string Pedido { get; set; }

        public char Status { get; set; }

        public DateTime? UltimaAlteracao { get; set; }

        public string Observacao { get; set; }

        public int Contador { get; set; }

        public int Usuario { get; set; }

        public string Nome { get; set; }
    }
}
