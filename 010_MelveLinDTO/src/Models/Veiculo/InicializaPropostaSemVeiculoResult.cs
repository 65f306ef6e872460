namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Codes returned when a proposal is started without a vehicle. Some codes are strings and
    /// others are ints, so keep the types when mapping.
    /// </summary>
    public class InicializaPropostaSemVeiculoResult
    {
        public int CodCliente { get; set; }
        public  decimal ValorVeiculo { get; set; }
        public string CodOrigem { get; set; }
        public  string CodVeiculo { get; set; }
        public  string CodPlaca { get; set; }
        public  int CodProposta { get; set; }
        public int CodPedido { get; set; }
        public  int CodAvaliacao { get; set; }
        public  int ParContato { get; set; }
        public  string CodOperacao { get; set; }
        public  string  CodStatus { get; set; }
    }


}
