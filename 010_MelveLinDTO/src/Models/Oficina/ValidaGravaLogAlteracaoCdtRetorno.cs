/*
 * Returns one optional decimal HoraServCdt, where null means no value rather than zero.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ValidaGravaLogAlteracaoCdtRetorno
    {
        public decimal? HoraServCdt { get; set; }
    }
}
