/*
 * Flat record that joins reservation fields with vehicle and sale details such as AnoFabricacao,
 * Combustivel, Cor, Modelo, NovoUsado, NroPedido, TipoCondicaoPag and ValVenda. Every date and
 * number is non-nullable, so missing data appears as DateTime.MinValue or 0 rather than null.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPreReservaCompletoModel
    {
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public int Cliente { get; set; }
        /// <summary>
        /// CodVeiculo is an int here but a string in VeiPreReservaModel and the request types, so
        /// values must be converted when moving between them.
        /// </summary>
        public int CodVeiculo { get; set; }
        public string Combustivel { get; set; }
        public string Cor { get; set; }
        public DateTime DtaFimReserva { get; set; }
        public DateTime DtaPreReserva { get; set; }
        public DateTime DtaReserva { get; set; }
        public int Empresa { get; set; }
        public int IdPreReserva { get; set; }
        public string Modelo { get; set; }
        public string NovoUsado { get; set; }
        public int NroPedido { get; set; }
        public string Observacao { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Situacao is a string here but a char in VeiPreReservaModel.
        /// </summary>
        public string Situacao { get; set; }
        public string SituacaoVeiculo { get; set; }
        public string Tipo { get; set; }
        public string TipoCondicaoPag { get; set; }
        public decimal ValVenda { get; set; }
        public string VendedorPreReserva { get; set; }
    }
}
