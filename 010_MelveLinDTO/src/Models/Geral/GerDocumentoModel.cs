/*
 * Carries a document definition for an Empresa: a Documento number, a Descricao of up to 40
 * characters, a Tipo char, an input file and output directory of up to 100 characters each, an
 * output file name of up to 30, and two optional single-char settings.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerDocumentoModel
    {
  
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Documento { get; set; }
        [MaxLength(40)]
        [Required]public string Descricao { get; set; }
        [Required]public char Tipo { get; set; }
        [MaxLength(100)]
        [Required]public string ArquivoEntrada { get; set; }
        [MaxLength(100)]
        [Required]public string DiretorioSaida { get; set; }
        [MaxLength(30)]
        [Required]public string NomeArqSaida { get; set; }
        public char? EditarArquivoSaida { get; set; }
        public char? UsaMicrosoftWord { get; set; }
    }

}
