/*
 * Projection of Vendedor, Nome and InativoConsultas; the last is a string here.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatVendedorConsultaSimplesModel
    {
        public int Vendedor { get; set; }
        public string Nome { get; set; }
        public string InativoConsultas { get; set; }
    }
}
