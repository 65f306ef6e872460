/*
 * Response that pairs a list of AdiantamentoModel entries with an edit flag, a purchase amount and
 * an error message, all inherited from the parameter class.
 */
using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class AdiantamentoResponse : AdiantamentoResponseParametro
    {
        /// <summary>
        /// Not initialised here, so it stays null until a caller assigns a list.
        /// </summary>
        public List<AdiantamentoModel> ListaAdiantamento { get; set; }
    }

    public class AdiantamentoResponseParametro
    {
        public bool ClienteEditavel { get; set; }
        public decimal ValorDaCompra { get; set; }
        public bool MostrarMensagem { get; set; }
        public string MensagemErro { get; set; }
    }
}
