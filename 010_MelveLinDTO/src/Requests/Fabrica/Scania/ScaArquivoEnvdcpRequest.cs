/*
 * Envdcp file request: beyond the range-checked Empresa and Revenda, it carries the file plus item
 * classification codes, tax codes, an Atualizar flag and three warranty price coefficients, none
 * of them validated.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaArquivoEnvdcpRequest
    {
        [Required(ErrorMessage = "O campo Empresa é obrigatório.")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório.")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        public int Menu { get; set; }

        public int Contador { get; set; }

        public string NomeArquivo { get; set; }

        public byte[] Arquivo { get; set; }

        public string Categoria { get; set; }

        public string CategoriaPreco { get; set; }

        public string CategoriaCadastro { get; set; }

        public string Grupo { get; set; }

        public string GrupoDesconto { get; set; }

        public string UnidadeMedida { get; set; }

        public string TributacaoEntrada { get; set; }

        public string TributacaoSaida { get; set; }

        /// <summary>
        /// Atualizar defaults to false when omitted.
        /// </summary>
        public bool Atualizar { get; set; }

        /// <summary>
        /// The coefficients are doubles with no range, so 0 and negative values pass as sent.
        /// </summary>
        public double CoefPrecoGarantia { get; set; }

        public double CoefPrecoGarantiaSt { get; set; }

        public double CoefPrecoGarantiaItensNovos { get; set; }

        public bool Ftp { get; set; }
    }
}
