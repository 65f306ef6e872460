/*
 * Holds the area codes as int? and the numbers as long?, so a leading zero in a number is not
 * kept.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiReservaPedidoModel
    {
        public int? DDDTelefone { get; set; }
        public long? Telefone { get; set; }
        public int? Ramal { get; set; }
        public int? DDDCelular { get; set; }
        public long? Celular { get; set; }

    }
}
