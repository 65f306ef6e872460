/*
 * A flat row shape that lets one result list mix both kinds of attendance rows.
 */
namespace MelveLin.DTO.Models.Oficina.Gestao
{
    /// <summary>
    /// One row of CacContatoModulo.ObterComparecimentos: Tipo 'C' for a contact, 'A' for a workshop appointment.
    /// </summary>
    public class ObterComparecimento
    {
        /// <summary>
        /// Tipo is a non-nullable char, so an unset row holds '\0', which matches neither
        /// documented value.
        /// </summary>
        public char Tipo { get; set; }
        /// <summary>
        /// Every other field is nullable, so a row may leave any of them empty, and readers should
        /// check for null or HasValue before use.
        /// </summary>
        public DateTime? DataAgendamento { get; set; }
        public DateTime? DataVenda { get; set; }
        public int? AnoFabricacao { get; set; }
        public string SituacaoAgendamento { get; set; }
        public string Placa { get; set; }
        /// <summary>
        /// NumeroOS is a long here, while the other work-order numbers in this namespace are int.
        /// </summary>
        public long? NumeroOS { get; set; }
        public decimal? Quilometragem { get; set; }
        public decimal? QuilometragemMedia { get; set; }
        public string Veiculo { get; set; }
        public int? CodigoEmpresa { get; set; }
        public int? CodigoRevenda { get; set; }
        public long? CodigoContato { get; set; }
        public string AtivoPassivo { get; set; }
        public string NomeCliente { get; set; }
        public string Status { get; set; }
        public int? CodigoDepartamento { get; set; }
        public int? CodigoVendedor { get; set; }
        public string NomeVendedor { get; set; }
        public int? CodigoUsuarioVendedor { get; set; }
        public int? CodigoUsuarioAbriu { get; set; }
        public string NomeUsuarioAbriu { get; set; }
    }
}
