/*
 * Adds validity and revalidation day counts and their warning days, all held as strings, and a
 * non-nullable DtaAtualizacao.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyParametroRevalidacaoModel : ToyParametroRevalidacaoBaseModel
    {
        public string DiasAvisoRevalidade { get; set; }
        public string DiasAvisoValidade { get; set; }
        public string DiasRevalidade { get; set; }
        public string DiasValidade { get; set; }
        public DateTime DtaAtualizacao { get; set; }
    }
}
