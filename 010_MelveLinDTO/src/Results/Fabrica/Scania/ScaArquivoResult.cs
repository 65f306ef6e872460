/*
 * Stores a directory and a file name separately and joins them into one full path whenever Arquivo
 * is read.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaArquivoResult
    {
        /// <summary>
        /// Built from ArquivoDiretorio, a backslash and ArquivoNome, so "C:\dados" and "a.txt" give
        /// "C:\dados\a.txt". A null part is concatenated as empty, so a null directory yields
        /// "\a.txt".
        /// </summary>
        public string Arquivo
        {
            get
            {
                return ArquivoDiretorio + "\\" + ArquivoNome;
            }

            // Assigned values are discarded, so Arquivo only changes when ArquivoDiretorio or
            // ArquivoNome change.
            set
            {

            }
        }

        public string ArquivoNome { get; set; }

        public string ArquivoDiretorio { get; set; }
    }
}
