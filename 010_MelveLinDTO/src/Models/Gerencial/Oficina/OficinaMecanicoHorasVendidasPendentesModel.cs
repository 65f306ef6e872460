
/*
 * A row per categoria holding an integer tipo, quantity and value of hours as doubles, and a
 * _Ordemlinha string.
 */
namespace MelveLin.DTO.Models.Gerencial.Oficina
{
    public class OficinaMecanicoHorasVendidasPendentesModel
    {
        public int tipo { get; set; }
        public string categoria { get; set; }
        public double qtdHoras { get; set; }
        public double vlrHoras { get; set; }
        public string _Ordemlinha { get; set; }
    }
}
