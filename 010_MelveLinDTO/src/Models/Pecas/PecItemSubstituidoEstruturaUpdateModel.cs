/*
 * Holds exactly the two arguments that PecItemSubstituidoUpdateModel's constructor takes: the new
 * data and the key of the record to change.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemSubstituidoEstruturaUpdateModel
    {
        public PecItemSubstituidoModel NovosDadosRegistro { get; set; }

        public PecItemSubstituidoBaseModel IdentificadorRegistro { get; set; }
    }
}
