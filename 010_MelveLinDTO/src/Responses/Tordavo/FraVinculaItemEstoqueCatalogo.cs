/*
 * Per-brand counts: a brand code and name with total items and linked items, both ints. Nothing
 * here enforces that linked items stay at or below the total.
 */
namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraVinculaItemEstoqueCatalogo
    {

        public string MarcaCod { get; set; }
        public string MarcaNome { get; set; }
        public int TotalItensMarca { get; set; }
        public int TotalItensVinculados { get; set; }

    }
}
