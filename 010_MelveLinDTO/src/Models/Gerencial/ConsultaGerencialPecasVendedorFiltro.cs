/*
 * Adds a seller code to the shared management query filter fields.
 */
namespace MelveLin.DTO.Models.Gerencial
{
    public class ConsultaGerencialPecasVendedorFiltro : GerencialConsultaModel
    {
        public int Vendedor { get; set; }
    }
}
