/*
 * Key of a basenote row: Empresa, the Maodeobra text and the Subsecao number.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaBasenoteBaseModel
    {
        public int Empresa { get; set; }
        public string Maodeobra { get; set; }
        public int Subsecao { get; set; }
    }
}
