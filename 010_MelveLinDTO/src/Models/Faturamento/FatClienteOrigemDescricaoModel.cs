/*
 * Holds a client's origin code with its description for one Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteOrigemDescricaoModel
    {
        public int Cliente { get; set; }
        public string DesOrigem { get; set; }
        public int Empresa { get; set; }
        public string Origem { get; set; }
        public int Revenda { get; set; }
    }
}
