/*
 * Identifies one mechanic timing entry by mechanic, start time, sequence, order, launch, Empresa
 * and Revenda. All fields are non-nullable, so unset values read as 0 or DateTime.MinValue.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AbreDataSetCdtModel
    {
        public int Mecanico { get; set; }
        public DateTime Inicio { get; set; }
        public int Sequencia { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
