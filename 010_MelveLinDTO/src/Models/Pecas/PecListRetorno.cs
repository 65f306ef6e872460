/*
 * Holds one string identifier, IdRetorno, with no validation attributes.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecListRetorno
    {
        public string IdRetorno { get; set; }
    }
}
