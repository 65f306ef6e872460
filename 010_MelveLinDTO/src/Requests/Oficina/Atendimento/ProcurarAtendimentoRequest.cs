/*
 * Holds the criteria for an unpaged contact search. Empresa and Revenda are plain ints, and every
 * other filter can be left null; Origem defaults to null.
 */
namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class ProcurarAtendimentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? Contato { get; set; }
        /// <summary>
        /// Vendedor is an int code here but a string in ProcurarAtendimentoPaginadoRequest.
        /// </summary>
        public int? Vendedor { get; set; }
        public int? Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string Placa { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public int? Situacao { get; set; }
        public string? SituacaoSelecionados { get; set; }
        public int? NroOs { get; set; }
        public long? NroOrcamento { get; set; }
        public char? Origem { get; set; } = null;
    }
}
