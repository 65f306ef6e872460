/*
 * Shared key of company, dealer and stock item for the equalizer models.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecEqualizadorBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ItemEstoque { get; set; }
    }
}
