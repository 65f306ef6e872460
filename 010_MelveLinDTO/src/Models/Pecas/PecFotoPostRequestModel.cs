/*
 * Plain data carrier holding two integers, Empresa and Revenda, plus the Imagem and ItemEstoquePub
 * strings.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecFotoPostRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Imagem { get; set; }
        public string ItemEstoquePub { get; set; }

    }
}
