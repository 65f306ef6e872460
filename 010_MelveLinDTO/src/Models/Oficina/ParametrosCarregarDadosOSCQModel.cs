/*
 * Three integer keys naming one work order.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ParametrosCarregarDadosOSCQModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
    }
}
