/*
 * The integer filters always hold a number, 0 if unset. Departamento and ClienteEmissaoNf are
 * nullable, so they alone can be absent.
 */
namespace MelveLin.DTO.Interfaces.CRM
{
    public class MostraTotalPorTipoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int TipoServicoOs { get; set; }
        public long Contato { get; set; }
        public int? Departamento { get; set; }
        public int Usuario { get; set; }
        public int? ClienteEmissaoNf { get; set; }
    }
}
