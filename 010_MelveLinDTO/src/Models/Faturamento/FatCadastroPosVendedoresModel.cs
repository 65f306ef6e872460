/*
 * Links one Vendedor to a terminal IdPos within an Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatCadastroPosVendedoresModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Vendedor { get; set; }
        public int IdPos { get; set; }
    }
}
