using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    /// <summary>
    /// The template file keyed by its name. Names must be 5 to 40 characters long, so "a.csv" is
    /// the shortest accepted form.
    /// </summary>
    public class ToyArquivoTemplateModel
    {
        [Key]  // Para o Entity Framework entender qual é o id da entidade, como na class não tem o nome da classe padrão, por isso aqui está informando que será o campo nomeArquivo que irá ser a chave primário
        [StringLength(40, MinimumLength = 5)]
        public string nomeArquivo { get; set; }

        /// <summary>
        /// Required, so a template record cannot be saved with null content.
        /// </summary>
        [Required]
        public byte[] template { get; set; } // Por que byte array, para poder receber qualquer tipo de arquivo, seja imagem, pdf, csv....
    }
    /// <summary>
    /// Request to select a template by name only. Being required, the name cannot be null.
    /// </summary>
    public class SelListaArquivoTemplate
    {
        [Required]
        public string nomeArquivo { get; set; }

    }
    /// <summary>
    /// Classe para ser utilizada quando for selecionar o caminho do template do arquivo que o cliente gostaria
    /// </summary>
    public class ToyArquivoCaminhoTemplate
    {
        public string nomeArquivo { get; set; }
        public byte[] arquivoTemplate { get; set; }
    }
}
