/*
 * Two ints only, Empresa and Revenda, each 0 unless set.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiTermoPadraoDadosAdicionais
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
