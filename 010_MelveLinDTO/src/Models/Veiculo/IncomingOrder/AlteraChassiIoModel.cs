/*
 * Carries IncomingOrder, DealerNumber and Chassi as strings. CpfCnpjCliente,
 * JustificativaMudancaChassi and Usuario are nullable and may be left null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.IncomingOrder
{
    public class AlteraChassiIoModel
    {
        public string IncomingOrder { get; set; }
        public string DealerNumber { get; set; }
        public string Chassi { get; set; }
        public string? CpfCnpjCliente { get; set; }
        public string? JustificativaMudancaChassi { get; set; }
        public long? Usuario { get; set; }
    }
}
