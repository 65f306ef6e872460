/*
 * Identifies a title by Empresa, Revenda, Cliente and Titulo, with Duplicata and Tipo as plain
 * strings; no member is validated.
 */
namespace MelveLin.DTO.Requests.Faturamento
{
    public class QRTitulo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public int Titulo { get; set; }
        public string Duplicata { get; set; }
        public string Tipo { get; set; }
    }
}
