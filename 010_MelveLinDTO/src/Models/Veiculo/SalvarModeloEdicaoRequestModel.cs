/*
 * Request and response shapes for reading, saving and deleting a modelo-edicao record, built on
 * the EMPRESA and MODELO key of VeiModeloEdicaoBaseModel; the save request pairs an origin key
 * with a full Registro.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Adds Revenda to the inherited Empresa and Modelo; it has no Column mapping.
    /// </summary>
    public class ObterVeiModeloEdicaoRequestModel : VeiModeloEdicaoBaseModel
    {
        public int Revenda { get; set; }
    }

    public class SalvarModeloEdicaoRequestModel
    {
        /// <summary>
        /// The four nullable ORIGEM fields hold the same key columns that Registro carries
        /// (empresa, modelo, edicao, ano modelo), so each may be absent from a request.
        /// </summary>
        [Column("EMPRESA_ORIGEM")]
        public int? EmpresaOrigem { get; set; }
        [Column("MODELO_ORIGEM")]
        public string? ModeloOrigem { get; set; }
        [Column("EDICAO_ORIGEM")]
        public char? EdicaoOrigem { get; set; }
        [Column("ANO_MODELO_ORIGEM")]
        public int? AnoModeloOrigem { get; set; }
        public RegistroModeloEdicaoModel? Registro { get; set; }
    }

    public class RegistroModeloEdicaoModel : VeiModeloEdicaoBaseModel
    {
        [Required]
        [Column("EDICAO")]
        public char Edicao { get; set; }

        [Required]
        [Column("ANO_MODELO")]
        public int AnoModelo { get; set; }

        /// <summary>
        /// Unlike VeiModeloEdicaoModel, these prices and the date are non-nullable, so values
        /// missing on binding become 0 and DateTime.MinValue.
        /// </summary>
        [Column("PRECO_PUBLICO")]
        public decimal PrecoPublico { get; set; }

        [Column("VAL_PINTURA_M")]
        public decimal ValorPinturaM { get; set; }

        [Column("VAL_PINTURA_P")]
        public decimal ValorPinturaP { get; set; }

        [Column("VAL_PINTURA_E")]
        public decimal ValorPinturaE { get; set; }

        [Column("DTA_VALIDADE_LISTA_VW")]
        public DateTime DtaValidadeListaVW { get; set; }

        [Column("DESCRICAO")]
        public string? Descricao { get; set; }

        [Column("COD_FIPE")]
        public string? CodFipe { get; set; }
    }

    public class SalvarModeloEdicaoResponseModel
    {
        public string? Mensagem { get; set; }
    }

    public class ExcluirModeloEdicaoRequestModel : VeiModeloEdicaoBaseModel
    {
        [Required]
        [Column("EDICAO")]
        public char Edicao { get; set; }

        [Required]
        [Column("ANO_MODELO")]
        public int AnoModelo { get; set; }
    }
}
