/*
 * Defines Veiculo, with chassi, placa, renavam and ufJurisdicao, and Boletos, the item type of
 * InformacoesDebitos.boletos, which has a due date, barcode and amount.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class Veiculo
    {
        public string chassi { get; set; }

        public string placa { get; set; }

        public string renavam { get; set; }

        public string ufJurisdicao { get; set; }
    }

    public class Boletos
    {
        public DateTime? dataVencimentoBoleto { get; set; }

        public string numeroCodigoBarras { get; set; }

        public float? valorBoleto { get; set; }
    }
}
