/*
 * Listing row for a checklist tied to a service order: company, dealer and its name, order number,
 * client code and name, status text, plate, and the checklist as text. ScaChecklistItemResult
 * keeps the checklist as an int instead.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaChecklistEletronicoResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeRevenda { get; set; }
        public int NroOs { get; set; }
        public string CodCliente { get; set; }
        public string NomeCliente { get; set; }
        public string Situacao { get; set; }
        public string Placa { get; set; }
        public string Checklist { get; set; }
    }
}
