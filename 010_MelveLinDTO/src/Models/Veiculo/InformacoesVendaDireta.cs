/*
 * Models for direct sales. InformacoesVendaDireta holds chassi and Estado,
 * InformacoesEntregaVendaDireta holds a mensagem with a finished flag, and
 * MostrarVeiculosVendaDireta is a listed record whose nested objects carry the delivery and its
 * cancellation.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesVendaDireta
    {
        public string? Chassi { get; set; }
        public string? Estado { get; set; }
    }

    public class InformacoesEntregaVendaDireta
    {
        public string? mensagem { get; set; }
        /// <summary>
        /// This is a plain bool, so it reads false when the key is missing.
        /// </summary>
        public bool veiculoAcabado { get; set; }
    }

    public class MostrarVeiculosVendaDireta
    {
        /// <summary>
        /// This nested object is nullable. CancelamentoVendaDireta has the same cpfResponsavel and
        /// dataHoraRegistro as EntregaVendaDireta, plus a motivo.
        /// </summary>
        public CancelamentoVendaDireta? cancelamentoEntrega { get; set; }

        public string? chassi { get; set; }

        public string? cnpjEstabelecimentoEntregador { get; set; }

        public string? cnpjEstabelecimentoVendedor { get; set; }

        public string? estado { get; set; }

        public int? id { get; set; }

        public string? idAtpv { get; set; }

        public string? tipoVeiculo { get; set; }

        /// <summary>
        /// Both entrega ids are nullable ints and stay null when the source leaves them out.
        /// </summary>
        public int? idEntregaGeradaNoCancelamentoEntrega { get; set; }

        public int? idEntregaOrigemCancelamentoEntrega { get; set; }

        /// <summary>
        /// The realizacaoEntrega object is separate from the flat dataEntrega and dataCancelamento
        /// fields, so both forms can be read from the same record.
        /// </summary>
        public EntregaVendaDireta? realizacaoEntrega { get; set; }

        public DateTime? dataCancelamento { get; set; }

        public DateTime? dataEntrega { get; set; }

        public string? motivo { get; set; }
    }

    public class CancelamentoVendaDireta
    {
        public string? cpfResponsavel { get; set; }

        public DateTime? dataHoraRegistro { get; set; }

        public string? motivo { get; set; }
    }

    public class EntregaVendaDireta
    {
        public string? cpfResponsavel { get; set; }

        public DateTime? dataHoraRegistro { get; set; }
    }
}
