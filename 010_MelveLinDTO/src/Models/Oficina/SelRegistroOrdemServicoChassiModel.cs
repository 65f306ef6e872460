/*
 * Holds an optional chassis and an optional selection string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroOrdemServicoChassiModel
    {
        public string? Chassi { get; set; }
        public string? Selecionados { get; set; }
    }
}
