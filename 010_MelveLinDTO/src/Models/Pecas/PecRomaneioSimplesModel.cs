/*
 * Pick-list key: company, Revenda, required order number, and list as string.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecRomaneioSimplesModel
    {
        public int Empresa { get; set; }
        public int NroOs { get; set; }
        public int Revenda { get; set; }
        public string Romaneio { get; set; }
    }
}
