/*
 * Service parameters for one empresa, revenda and OS type. Flag-like settings such as
 * ServicoInterno, HoraEmissao and ImprimeCupom are held as strings, not booleans.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OficinaParametroServicoModels
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int TipoOS { get; set; }
        public string ServicoInterno { get; set; }
        public string HoraEmissao { get; set; }
        public string GravaNroRomaneio { get; set; }
        public string ImprimeCupom { get; set; }
        public int PoliticaPadrao { get; set; }
    }
}
