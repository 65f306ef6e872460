/*
 * Pairs the new values of a parameter record with the Empresa and Revenda key; these are the same
 * two types the TelParametroUpdateModel constructor takes.
 */
namespace MelveLin.DTO.Models.Televendas
{
    public class TelParametroEstruturaUpdateModel
    {
        public TelParametroModel NovosDadosRegistro { get; set; }

        public TelParametroBaseModel IdentificadorRegistro { get; set; }
    }
}
