/*
 * Describes a registered file (ScaArquivosCoresModel) with its id, name, description, direction
 * indicator, an active flag and who created or inactivated it, and when. ScaDadosArquivoCoresModel
 * wraps one such file together with Empresa, Revenda, Menu and Contador.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaArquivosCoresModel
    {

        public ScaArquivosCoresModel() { }

        [Required, Column("ARQUIVO")]
        public int Arquivo { get; set; }
        [Required, Column("NOME_ARQUIVO")]
        public string NomeArquivo { get; set; }
        [Required, Column("DESCRICAO_ARQUIVO")]
        public string DescricaoArquivo { get; set; }
        /// <summary>
        /// A char rather than a string, so exactly one character is stored. Its default is '\0',
        /// which [Required] does not reject.
        /// </summary>
        [Required, Column("INDICADOR_ENTRADA_SAIDA")]
        public char IndicadorEntradaSaida { get; set; }
        [Column("ATIVO")]
        public char? Ativo { get; set; }
        [Required, Column("DTA_CADASTRO")]
        public DateTime DtaCadastro { get; set; }
        [Required, Column("CADASTRADO_POR")]
        public string CadastradoPor { get; set; }
        [Column("DTA_INATIVACAO")]
        public DateTime? DtaInativacao { get; set; }
        [Column("INATIVADO_POR")]
        public string? InativadoPor { get; set; }
    }

    public class ScaDadosArquivoCoresModel
    {
        public ScaDadosArquivoCoresModel() { }

        /// <summary>
        /// Nullable ints with [Required] fail validation when null, so Empresa and Revenda must be
        /// present, while Menu and Contador may be omitted.
        /// </summary>
        [Required]
        public int? Empresa { get; set; }
        [Required]
        public int? Revenda { get; set; }
        public int? Menu { get; set; }
        public int? Contador { get; set; }
        public ScaArquivosCoresModel DadosArquivo { get; set; }
    }
}
