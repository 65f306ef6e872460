/*
 * Sales parameters of an empresa and revenda: sale transaction types for new and used vehicles,
 * contact type, subtype, form and traffic origin, maximum reservation time, a default financing
 * condition and observation codes. It also holds many one-char switches for proposal behaviour.
 * Non-nullable switches read as '\0' when unset, while nullable ones stay null.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VeiParametrosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoTransacaoVenda { get; set; }
        public string TipoTransacaoVendaUsado { get; set; }
        public char PropostaVeiReservado { get; set; }
        public char BloqVeiculoNegociacao { get; set; }
        public string AreaAtuacao { get; set; }
        /// <summary>
        /// TipoContato and SubTipoContato are longs, while FormaContato and OrigemTrafego are ints.
        /// </summary>
        public long TipoContato { get; set; }
        public long SubTipoContato { get; set; }
        public int FormaContato { get; set; }
        public int OrigemTrafego { get; set; }
        /// <summary>
        /// TempoMaximoReserva is non-nullable, so it reads as 0 when never set.
        /// </summary>
        public int TempoMaximoReserva { get; set; }
        public int? DifAvaliacaoSaida { get; set; }
        /// <summary>
        /// CondicaoFinanciamento is nullable, so a revenda without a default condition leaves it
        /// null.
        /// </summary>
        public int? CondicaoFinanciamento { get; set; }
        public char? CongelarValoresProposta { get; set; }
        public char? UtilizaValPedClienteAval { get; set; }
        public char? AlterarValAvaliacaoProposta { get; set; }
        public char? BloqPropostaVeicMaisNovo { get; set; }
        public char? BloqEnvAprovGerProspec { get; set; }
        public char? BloqEnvAprovGerListaNegra { get; set; }
        public char? VincularModeloacess { get; set; }
        public char ConcederDescBonus { get; set; }
        public char? DeptoVendedorProposta { get; set; }
        /// <summary>
        /// CodFinanceiraBancovw is an int? here but a string in CarregaConsultaBancoVW, so passing
        /// values between the two needs conversion.
        /// </summary>
        public int? CodFinanceiraBancovw { get; set; }
        public int? ObservacaoProposta { get; set; }
        public int? ObservacaoProposta1 { get; set; }
        public int? ObservacaoFormacao { get; set; }
    }
}
