/*
 * Plain request object with five settable values; LavagemCarro is a single char, not a bool.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizarStatusLavagemRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumeroOS { get; set; }
        public int Contato { get; set; }
        public char LavagemCarro { get; set; }
    }
}
