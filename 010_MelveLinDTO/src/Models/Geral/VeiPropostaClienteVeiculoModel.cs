/*
 * Flat row linking Proposta and Pedido strings to an integer Cliente and Revenda, a seller name
 * and a vehicle. DtaEmissao is not nullable, so it reads as DateTime.MinValue when never set.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class VeiPropostaClienteVeiculoModel
    {
        public int Cliente { get; set; }
        public string Contato { get; set; }
        public string DesModelo { get; set; }
        public DateTime DtaEmissao { get; set; }
        public string NomeVendedor { get; set; }
        public string Pedido { get; set; }
        public string Proposta { get; set; }
        public int Revenda { get; set; }
        public string Situacao { get; set; }
        public string Veiculo { get; set; }
    }
}
