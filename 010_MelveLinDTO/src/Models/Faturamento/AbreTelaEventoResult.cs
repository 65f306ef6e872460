/*
 * Returns the same invoice identifiers and customer data as the matching request, plus event type,
 * description, screen name, a sequence number and a visibility flag.
 */
namespace MelveLin.DTO.Models.Faturamento
{
	public class AbreTelaEventoResult
	{
        public long? NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public string TipoTransacao { get; set; }

        public int? Contador { get; set; }

        public string NfeChaveAcesso { get; set; }

        public int? Cliente { get; set; }

        public string NomeCliente { get; set; }

        public string TipoEvento { get; set; }

        public string DescricaoEvento { get; set; }

        public string NomeTelaEvento { get; set; }

        /// <summary>
        /// A non-nullable int, so an unset sequence serializes as 0 rather than being omitted or
        /// null.
        /// </summary>
        public int Sequencia { get; set; }

        /// <summary>
        /// Defaults to false when never assigned.
        /// </summary>
        public bool JustificativaNaoRealizadoVisible { get; set; }
    }
}
