/*
 * Code and description pair, both strings, with no other data.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class BandeiraResponse
    {
        public string CodigoBandeira { get; set; }
        public string DescricaoBandeira { get; set; }
    }
}
