/*
 * Links a company and dealer to a partner, with an optional integration URL and name.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class VinculoParceiroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Parceiro { get; set; }
        public string? UrlIntegracao { get; set; }
        public string? Nome { get; set; }
    }
}
