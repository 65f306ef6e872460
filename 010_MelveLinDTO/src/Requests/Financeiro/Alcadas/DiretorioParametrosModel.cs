/*
 * Holds two directory paths plus the Separador and Terminacao strings, all null until set.
 */
namespace MelveLin.DTO.Requests.Financeiro.Alcadas
{
    public class DiretorioParametrosModel
    {
        public string DirImagemCliente { get; set; }
        public string DirImagemNotaFiscal { get; set; }
        public string Separador { get; set; }
        public string Terminacao { get; set; }
    }
}
