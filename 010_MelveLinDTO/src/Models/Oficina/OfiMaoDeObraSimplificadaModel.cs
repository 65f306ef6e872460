/*
 * Company, labour code and short description only, a subset of OfiMaoDeObraModel.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMaoDeObraSimplificadaModel
    {
        public int Empresa { get; set; }
        public string Maodeobra { get; set; }
        public string DesResumida { get; set; }
    }
}
