/*
 * Pairs the new field values with the Empresa, Revenda and Sequencia of the record they replace.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunGrupoPecasEstruturaUpdateModel
    {
        public JunGrupoPecasModel NovosDadosRegistro { get; set; }
        public JunGrupoPecasBaseModel IdentificadorRegistro { get; set; }
    }
}
