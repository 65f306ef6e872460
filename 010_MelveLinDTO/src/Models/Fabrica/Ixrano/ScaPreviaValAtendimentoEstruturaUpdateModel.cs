/*
 * Pairs a record's new values with the key fields that identify the row before it is changed.
 */
namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaPreviaValAtendimentoEstruturaUpdateModel
    {
        public ScaPreviaValAtendimentoModel NovosDadosRegistro { get; set; }

        public ScaPreviaValAtendimentoBaseModel IdentificadorRegistro { get; set; }
    }
}
