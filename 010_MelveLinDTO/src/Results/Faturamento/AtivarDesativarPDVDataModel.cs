/*
 * Mirrors the snake_case data block of a POS activation response, with every field, including
 * date_active, kept as a string.
 */
namespace MelveLin.DTO.Results.Faturamento
{
    public class AtivarDesativarPDVDataModel
    {
        public string pos_id { get; set; }
        public string store_cnpj { get; set; }
        public string pos_description { get; set; }
        public string date_active { get; set; }
        public string channel { get; set; }
    }
}
