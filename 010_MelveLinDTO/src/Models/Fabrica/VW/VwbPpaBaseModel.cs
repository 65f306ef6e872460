/*
 * PPA key: Empresa, Revenda and reference month and year.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbPpaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int MesRef { get; set; }
        public int AnoRef { get; set; }
    }
}
