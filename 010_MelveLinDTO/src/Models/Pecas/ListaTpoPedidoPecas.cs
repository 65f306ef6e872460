/*
 * Two fixed lists of order-type labels, Selrozo and Padrao, kept in public static mutable fields,
 * so any change made to them is seen by every caller in the process.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public static class ListaTpoPedidoPecas
    {
        #region Atributos

        public static List<string> Selrozo = new List<string> { "VOR", "Urgente Oficina", "Especial", "Stock Order", "Balcão", "Atacado", "Campanha (uso interno TDB)", "Transferência (uso interno TDB)" };
        public static List<string> Padrao = new List<string> { "Normal", "Complementar", "Emergencia", "Garantia" };
        #endregion
    }
}
