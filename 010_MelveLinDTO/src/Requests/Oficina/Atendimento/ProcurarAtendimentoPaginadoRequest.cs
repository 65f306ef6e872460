/*
 * Holds the criteria for a paged contact search. It matches ProcurarAtendimentoRequest field for
 * field, except that Vendedor is a nullable string here and a nullable int there.
 */
namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class ProcurarAtendimentoPaginadoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? Contato { get; set; }
        public string? Vendedor { get; set; }
        public int? Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string Placa { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public int? Situacao { get; set; }
        /// <summary>
        /// SituacaoSelecionados is a single string alongside the int Situacao; its separator format
        /// is set by whatever code reads it.
        /// </summary>
        public string? SituacaoSelecionados { get; set; }
        public int? NroOs { get; set; }
        public long? NroOrcamento { get; set; }
        public char? Origem { get; set; } = null;
    }
}
