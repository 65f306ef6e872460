/*
 * Pairs new JunParametro values with the Empresa and Revenda key of the record to change.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunParametroEstruturaUpdateModel
    {
        public JunParametroModel NovosDadosRegistro { get; set; }
        public JunParametroBaseModel IdentificadorRegistro { get; set; }
    }
}
