/*
 * Filter by Empresa, Revenda and NroOs for the ScLinha lookup.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class ObterScLinhaRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
    }
}
