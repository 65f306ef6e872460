/*
 * One survey result for a record: contact date and score, kept as text.
 */
using System;

namespace MelveLin.Fabrica.Selrozo.Model
{
    public class ConsultaPesquisaISC
    {
        public long Ficha { get; set; }
        public DateTime DtaContatoRealizado { get; set; }
        public string NotaPesquisa { get; set; }
    }
}
