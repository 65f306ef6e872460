/*
 * Pairs an integer family code with an integer Quantidade.
 */
namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class GestaoAcessoriosFamiliaResult
    {
        public int Familia { get; set; }
        public int Quantidade { get; set; }
    }
}
