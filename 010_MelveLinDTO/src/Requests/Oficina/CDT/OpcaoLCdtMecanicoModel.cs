/*
 * Adds an optional NroOs and a string TipoHora to OpcaoICdtMecanicoModel.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class OpcaoLCdtMecanicoModel: OpcaoICdtMecanicoModel
    {
        public int? NroOs { get; set; }

        public string TipoHora { get; set; }
    }
}
