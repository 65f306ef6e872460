/*
 * Adds a Cliente code to the fields of GerRevendaBaseModel for a request.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class RevendaAquisicaoRequest : GerRevendaBaseModel
    {
        public int Cliente { get; set; }
    }
}
