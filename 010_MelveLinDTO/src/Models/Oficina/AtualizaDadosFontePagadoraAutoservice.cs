/*
 * Property bag with three int keys, two nullable ints that stay null when not supplied, and the
 * string RetiradoEntregue.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizaDadosFontePagadoraAutoservice
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int? FontePagadora { get; set; }
        public int? KmSaida { get; set; }
        public string RetiradoEntregue { get; set; }
    }

}
